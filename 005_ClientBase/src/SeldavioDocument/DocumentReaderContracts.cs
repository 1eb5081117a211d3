using Seldavio.Data.Contract;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Läser (öppnar, importerar) Seldavio-dokument.
    /// </summary>
    public interface IDocumentReader
    {
        /// <summary>
        /// Success or failure is reported through the returned OperationResult. accessType selects
        /// how the handle is opened.
        /// </summary>
        OperationResult<IEditorContent> Open(DocumentHandle handle, AccessTypeEnum accessType, IAnswerCollection answers);
    }

    public interface IDocumentReaderResult
    {
        ISeldavioDocument Document { get; }

        IImmutableDataReaderSource ImmutableDataReader { get; }
    }
}
