/*
 * Tries to build a declaration form for a document that may be null. A try-result is not OK when
 * no form is produced.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.GenericForms;

namespace Seldavio.UI.Wpf.ReadModel
{
    public interface IDeclarationFormProvider
    {
        ITryResult<IForm> GetDeclarationForm(ISeldavioDocument? document);
    }
}
