/*
 * Treats a signature as empty when it is null, or when both its block letter and its signature
 * text are blank.
 */
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public static class SignatureInfoExtensions
    {
        public static bool IsNullOrEmpty(this ISignatureInfo signatureInfo)
        {
            return signatureInfo == null || (string.IsNullOrWhiteSpace(signatureInfo.BlockLetter)
                                             && string.IsNullOrWhiteSpace(signatureInfo.Signature));
        }
    }
}
