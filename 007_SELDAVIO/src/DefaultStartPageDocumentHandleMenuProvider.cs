/*
 * Supplies the default start-page action for a document handle: open the document read-only and
 * show it in an editor window. It adds no menu items. In any other context, or with a null handle,
 * it returns failure, so this provider gives no default action there. Its services are held as IC
 * wrappers and read through Instance only when the action runs.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.UserFunctions;
using System;
using System.Collections.Generic;

namespace Seldavio
{
    [AutoRegister]
    public sealed class DefaultStartPageDocumentHandleMenuProvider : IWpfMenuProvider<DocumentHandle>
    {
        private IC<IDocumentService> documentService;
        private readonly IC<IEditorWindowService> editorWindowService;
        private readonly IC<Services.IQueryService> uiQueryService;

        public DefaultStartPageDocumentHandleMenuProvider(IC<IDocumentService> documentService, IC<IEditorWindowService> editorWindowService, IC<Services.IQueryService> uiQueryService)
        {
            this.documentService = documentService;
            this.editorWindowService = editorWindowService;
            this.uiQueryService = uiQueryService;
        }

        private const string ID = "DefaultStartPageDocumentHandleMenuProvider";

        string IProvider.ProviderId => ID;

        /// <summary>
        /// The returned action yields a deferred that completes only after the whole open-and-show
        /// sequence has finished.
        /// </summary>
        ITryResult<IWpfMenuAction> IWpfMenuProvider<DocumentHandle>.GetDefaultAction(ApplicationMenuContextId applicationMenuContext, DocumentHandle dataContext)
        {
            if (ApplicationMenuContextIdComparer.Instance.Equals(applicationMenuContext, CommonApplicationContext.START_PAGE))
            {
                if (dataContext != null)
                {
                    return TryResult<IWpfMenuAction>.GetSuccess(new WpfMenuAction(() =>
                    {

                        var res = new Deferred<ZenonEmpty>();

                        // Open runs through the query service's TryCompleteOperation, which
                        // supplies the last argument passed to Open. An unsuccessful result still
                        // completes the deferred normally, so the caller sees no error; only an
                        // errback from the operation is forwarded through Error.
                        uiQueryService.Instance.TryCompleteOperation((a) => documentService.Instance.Open(dataContext, AccessTypeEnum.ReadOnly, a)).AddCallback(delegate (OperationResult<IEditorContent> res2)
                        {

                            if (res2.Success)
                            {
                                // Completion is tied to AddFinal on the deferred that
                                // CreateAndShow returns, so the action finishes only when that
                                // call reaches its final callback.
                                editorWindowService.Instance.CreateAndShow(res2.Value)
                                    .AddFinal(() => res.Complete(ZenonEmpty.Empty));

                            }
                            else
                            {
                                res.Complete(ZenonEmpty.Empty);
                            }
                        }).AddErrback(delegate (Exception ex)
                        {
                            res.Error(ex);
                        });

                        return res;
                    }));
                }
            }

            return TryResult<IWpfMenuAction>.Fail;
        }

        IReadOnlyList<IWpfMenuItem<DocumentHandle>> IWpfMenuProvider<DocumentHandle>.GetItems(ApplicationMenuContextId applicationMenuContext)
        {
            return Toolbox.Collections.EmptyList<IWpfMenuItem<DocumentHandle>>.Value;
        }
    }
}
