using Seldavio.Data.Contract;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Läser (öppnar, importerar) Seldavio-dokument.
    /// </summary>
    public interface IDocumentReader
    {
        OperationResult<IEditorContent> Import(IDocumentFile sourceFile, bool promptMigrateQuestion, IAnswerCollection answers, IDocumentFile targetFile = null);

        OperationResult<IEditorContent> Open(DocumentHandle handle, AccessTypeEnum accessType, IAnswerCollection answers);

        OperationResult<IEditorContent> SetSchema(IEditorContent editorContent, IRiskItemsSchemaId schema, IAnswerCollection answers);
    }

    public interface IDocumentReaderResult
    {
        ISeldavioDocument Document { get; }

        IImmutableDataReaderSource ImmutableDataReader { get; }
    }
}
