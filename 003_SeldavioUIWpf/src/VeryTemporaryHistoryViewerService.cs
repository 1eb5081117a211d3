/*
 * Opens history viewer forms on the dispatcher and keeps at most one open per history object,
 * compared by reference. Dependencies are resolved through .Instance at call time, not in the
 * constructor.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;

using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Data.Meta;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf.ClientStatus;

namespace Seldavio.UI.Wpf {
	[AutoRegister]
	public sealed class VeryTemporaryHistoryViewerService : IHistoryViewerService {
		private readonly IC<IDispatcher> dispatcher;
		private readonly IC<IDataMetaResolverManager> dataMetaResolverManager;
		private readonly IC<IUITranslator> translator;
		private readonly IC<IDocumentService> documentService;
		private readonly Dictionary<IDocumentHistory, FormVeryTemporaryHistoryViewer> viewersByHistory = new Dictionary<IDocumentHistory, FormVeryTemporaryHistoryViewer>(InstanceComparer<IDocumentHistory>.Instance);

		public VeryTemporaryHistoryViewerService(IC<IDispatcher> dispatcher, IC<IDataMetaResolverManager> dataMetaResolverManager, IC<IUITranslator> translator, IC<IDocumentService> documentService) {
			this.dispatcher = dispatcher;
			this.dataMetaResolverManager = dataMetaResolverManager;
			this.translator = translator;
			this.documentService = documentService;
		}
		
		IDisposable IHistoryViewerService.GetViewerControl(IEditorContent editorContent, IDocumentViewerCallback callback) {
			// Builds a new control on every call; nothing here caches or tracks it.
			return new WpfHistoryViewerControl(editorContent, dataMetaResolverManager.Instance, translator.Instance, callback, documentService.Instance);
		}
		
		void IHistoryViewerService.OpenViewer(IDocumentHistory history) {
			dispatcher.Instance.Invoke(() => {
				// An open viewer for the same history is reused and shown again instead of a
				// second form being created.
				viewersByHistory.GetOrAdd(history, () => {
					var viewer =  new FormVeryTemporaryHistoryViewer(history, dataMetaResolverManager.Instance, translator.Instance);
					// Dropping the entry on close lets the next OpenViewer build a fresh form
					// rather than show a closed one.
					viewer.FormClosed += (s, e) => viewersByHistory.Remove(history);
					return viewer;
				}).Show();
			});
		}
	}
}
