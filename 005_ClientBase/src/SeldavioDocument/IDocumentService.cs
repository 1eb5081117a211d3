using System.Collections.Generic;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Business logic for seldavio files
	/// </summary>
	[SingletonService]
	public interface IDocumentService : IDocumentReader
	{
		/// <summary>
		/// Create new document from schema
		/// </summary>
		OperationResult<IEditorContent> New(IRiskItemsSchemaId schemaId, IAnswerCollection answers, IRiskItemsSchemaInitState initialSchemaState);
		
		/// <summary>
		/// Create new document from template file
		/// </summary>
		OperationResult<IEditorContent> NewFromTemplate(string templateFilename, IAnswerCollection answers);

		/// <summary>
		/// Select file from filesystem and open it
		/// </summary>
		OperationResult<IEditorContent> SelectAndOpenFile(IAnswerCollection answers);

		/// <summary>
		/// Select file from filesystem and open exclusively without modifying it
		/// </summary>
		OperationResult<DocumentHandle> SelectAndGetDocumenthandle(IAnswerCollection answers);

		/// <summary>
		/// Prompt file selection and import as old format
		/// </summary>
		OperationResult<IEditorContent> ImportFile(IAnswerCollection answers);

		/// <summary>
		/// Copy the document to a new file
		/// </summary>
		IDeferred<ZenonEmpty> Copy(DocumentHandle handle);

		/// <summary>
		/// Get history of recent files
		/// </summary>
		IReadOnlyList<DocumentHandle> GetRecent();

		/// <summary>
		/// Remove documents from history of recent files
		/// </summary>
		void RemoveFromRecent(IReadOnlyList<DocumentHandle> handles);

		/// <summary>
		/// Change the file the content is saved to
		/// </summary>
		IDeferred<ZenonEmpty> ChangeFile(DocumentHandle handle);

		/// <summary>
		/// Add callback
		/// </summary>
		void AddRecentFilesChangeCallback(IRecentFilesChangedCallback callback);

		/// <summary>
		/// Remove callback
		/// </summary>
		void RemoveRecentFilesChangeCallback(IRecentFilesChangedCallback callback);
		
		/// <summary>
		/// Resolve file handles of documents given as startup arguments
		/// </summary>
		IReadOnlyList<DocumentHandle> ResolveStartupArgument(IReadOnlyList<string> commandLineArguments);

		/// <summary>
		/// Get observable collection of measure plan items
		/// </summary>
		IObservableCollection<IMeasurePlanItem> GetMeasurePlanRiskSources(IEditorContent editorContent);

		/// <summary>
		/// Set active schema for document
		/// </summary>
		OperationResult<IEditorContent> SetSchema(IEditorContent editorContent, IRiskItemsSchemaId schema, IAnswerCollection answers);

		/// <summary>
		/// Get document preview details
		/// </summary>
		IDocumentPreviewDetails GetPreviewDetails(DocumentHandle handle);

		/// <summary>
		/// Save the document as a new file
		/// </summary>
		OperationResult<IEditorContent> SaveAs(IEditorContent editorContent, IAnswerCollection answers, bool addToRecentFiles = true);

		/// <summary>
		/// This overload works on the concrete Model.FileFormat.EditorContent instead of
		/// IEditorContent and takes the target file name directly. As with the other overload,
		/// addToRecentFiles defaults to true. Pass false to keep the file out of the list returned
		/// by GetRecent.
		/// </summary>
		OperationResult<Model.FileFormat.EditorContent> SaveAs(Model.FileFormat.EditorContent editorContent, IAnswerCollection answers, string fileName, bool addToRecentFiles = true);
	}
}
