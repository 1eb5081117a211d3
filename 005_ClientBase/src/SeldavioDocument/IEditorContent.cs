using System;
using System.Collections.Generic;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Reference to an open document
	/// </summary>
	public interface IEditorContent : IDisposable
	{
		/// <summary>
		/// Document
		/// </summary>
		ISeldavioDocument Document { get; }

		/// <summary>
		/// Whether edits are disabled
		/// </summary>
		bool IsReadonly { get; }

		/// <summary>
		/// The file handle
		/// </summary>
		DocumentHandle Handle { get; }

		/// <summary>
		/// The undo handler that belongs to the same transaction as this instance
		/// </summary>
		IUndoHandler UndoHandler { get; }

		/// <summary>
		/// The immutable data manager that belongs to the same model as this instance
		/// </summary>
		IImmutableDataManager ImmutableDataManager { get; }

		/// <summary>
		/// Access to image service
		/// </summary>
		IImageService ImageService { get; }

		/// <summary>
		/// History of the open document. Every Register method on this interface has a matching
		/// Unregister method that takes the same callback type. The interface is IDisposable, and
		/// IsDisposed reports whether Dispose has run.
		/// </summary>
		IDocumentHistory DocumentHistory { get; }

		/// <summary>
		/// Add callback to receive updates on async change events
		/// </summary>
		void RegisterExternalChangeCallback(IExternalChangeCallback callback);

		/// <summary>
		/// Remove registration to async change callback
		/// </summary>
		void UnregisterExternalChangeCallback(IExternalChangeCallback callback);

		/// <summary>
		/// Register for updates to peer sharing changes
		/// </summary>
		void RegisterSharingInformationCallback(ISharingInformationCallback callback);

		/// <summary>
		/// Unregister from updates to peer sharing changes
		/// </summary>
		void UnregisterSharingInformationCallback(ISharingInformationCallback callback);

		/// <summary>
		/// Register to get callbacks on document persistence adapter status changes
		/// </summary>
		void RegisterAdapterStatusCallback(IDataTransactionAdapterStatusCallback callback);

		/// <summary>
		/// Unregister a previously registered persistence adapter status callback
		/// </summary>
		void UnregisterAdapterStatusCallback(IDataTransactionAdapterStatusCallback callback);

		/// <summary>
		/// Register a callback for information on the count of persistence changes stored by the manual persistence behavior
		/// </summary>
		void RegisterManualPersistenceQueueCallback(IManualPersistenceQueueChangeCallback callback);

		/// <summary>
		/// Unregister a callback for information on the count of persistence changes stored by the manual persistence behavior
		/// </summary>
		void UnregisterManualPersistenceQueueCallback(IManualPersistenceQueueChangeCallback callback);

		/// <summary>
		/// How many changes have been stored by the manual persistence behavior
		/// </summary>
		int ManualPersistenceQueueCount { get; }

		/// <summary>
		/// Whether the editor content has been disposed
		/// </summary>
		bool IsDisposed { get; }

		/// <summary>
		/// Blocking until the document is currently propagated
		/// </summary>
		IDeferred<OperationResult> Flush();

		/// <summary>
		/// Register a callback to be invoked when the user selects a specific risk item
		/// </summary>
		void RegisterRiskItemViewer(IRiskItemViewer riskItemViewer);

		/// <summary>
		/// Unregister a previously registered callback to be invoked when the user selects a specific risk item
		/// </summary>
		void UnregisterRiskItemViewer(IRiskItemViewer riskItemViewer);

		/// <summary>
		/// Navigate to and focus on a specific risk item
		/// </summary>
		IDeferred<OperationResult> NavigateToRiskItem(SchemaRiskItemId schemaRiskItemId);

		/// <summary>
		/// Current persistence mode of the document
		/// </summary>
		/// <remarks>
		/// Note if document has been saved as a new file, PersistenceMode can be Auto, even if it was Create before
		/// </remarks>
		PersistenceModeEnum PersistenceMode { get; }

		/// <summary>
		/// Whether document can be saved as a new file
		/// </summary>
		/// <remarks>
		/// Note if document is of Auto PersistenceMode and has been saved as a new file, AllowSaveAs will be false
		/// </remarks>
		bool AllowSaveAs { get; }

		/// <summary>
		/// Get all values in document model
		/// </summary>
		IReadOnlyList<DataValue> GetAllPersistedValues();
	}
}
