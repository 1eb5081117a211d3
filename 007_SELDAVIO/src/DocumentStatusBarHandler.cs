/*
 * Keeps the client status bar in step with one document's count of changes waiting for manual
 * persistence, and reports edits made by other users. At construction it registers itself with the
 * editor content for sharing and queue callbacks, then, after a delay of 100, publishes a first
 * status from the current queue count. Each queue change yields a status record, and a new Status
 * is pushed to the client status service only when its count differs from the last one published.
 * Property updates from other users highlight the changed data and post a short-lived message.
 * Dispose unregisters both callbacks.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.Data.Meta;

namespace Seldavio
{
    public sealed class DocumentStatusBarHandler : ISharingInformationCallback, IManualPersistenceQueueChangeCallback
    {
        private readonly DocumentHandle handle;
        private readonly IEditorContent editorContent;
        private readonly IUITranslator translator;
        private readonly IDataMetaResolverManager dataMetaResolver;
        private readonly IClientStatusService clientStatusService;
        /// <summary>
        /// Last status published; null until the first SetStatusText call, and its statusData is
        /// the baseline for deciding whether anything changed.
        /// </summary>
        private Status? currentStatus;
        private readonly IWpfDataToContentLookupService dataLookupService;

        public DocumentStatusBarHandler(IEditorContent editorContent, IWpfDataToContentLookupService dataLookupService, IUITranslator translator, IDataMetaResolverManager dataMetaResolver, IClientStatusService clientStatusService)
        {
            this.dataLookupService = dataLookupService;
            this.translator = translator;
            this.dataMetaResolver = dataMetaResolver;
            this.clientStatusService = clientStatusService;
            handle = editorContent.Handle;
            this.editorContent = editorContent;
            editorContent.RegisterSharingInformationCallback(this);
            editorContent.RegisterManualPersistenceQueueCallback(this);

            // The count is read when the delayed action runs, not at construction, so if a queue
            // callback already published that same count nothing new is set.
            Async.DoWithDelay(100, () => SetStatusText(new StatusData(editorContent.ManualPersistenceQueueCount)), System.Threading.ThreadPriority.Normal);
        }

        public void Dispose()
        {
            editorContent.UnregisterSharingInformationCallback(this);
            editorContent.UnregisterManualPersistenceQueueCallback(this);
        }

        private void SetStatusText(StatusData statusData)
        {
            // Equality goes only by QueueCount: publishing 2 and then 2 again does nothing, while
            // 2 then 3 replaces the status.
            if (currentStatus == null || !StatusDataComparer.Instance.Equals(statusData, currentStatus.statusData))
            {
                // The previous status is disposed before its replacement is set, which flips its
                // IsDisposed to true.
                currentStatus?.Dispose();
                currentStatus = new Status(handle, statusData);
                clientStatusService.SetStatus(currentStatus);
            }
        }

        void IManualPersistenceQueueChangeCallback.ManualPersistenceQueueChanged(int queuedChanges)
        {
            // When nothing has been published yet, for example before the delayed first update
            // ran, a fresh record is built; otherwise the last record is copied with only
            // QueueCount replaced.
            StatusData? statusData = currentStatus?.statusData;
            if (statusData == null)
            {
                SetStatusText(new StatusData(queuedChanges));
                return;
            }

            SetStatusText(statusData with
            {
                QueueCount = queuedChanges
            });
        }

        void ISharingInformationCallback.PropertyUpdated(IDataValueDelta delta, string username)
        {
            // The resolved metadata describes the change from the previous to the next value of
            // the data id; its Transition gives both the translated highlight text and the
            // argument of the status message.
            IDataDeltaMetadata transition = dataMetaResolver.ResolveDelta(delta.Id, delta.Previous, delta.Next);
            IContentHighlightInformation highlightInformation = new ContentHighlightInformation(username, transition.Transition.Translate(translator), HighlightTypeEnum.HighlightedPersistenceReply);
            dataLookupService.Highlight(handle, delta.Id, highlightInformation);

            // The username is marked as not to be translated, while the transition is passed as a
            // translatable argument.
            clientStatusService.SetStatus(new ShortLivedStatusUpdate("[ARG0] gjorde precis ändringar ([ARG1])¤".ToTranslatable(username.DontTranslate(), transition.Transition), handle, 3000));
        }

        private sealed record StatusData(int QueueCount);

        private sealed class StatusDataComparer : EqualityComparerBase<StatusData>
        {
            public static readonly StatusDataComparer Instance = new StatusDataComparer();

            private StatusDataComparer() : base(null)
            {
            }

            protected override bool AreNonNullEqual(StatusData x, StatusData y)
            {
                return x.QueueCount == y.QueueCount;
            }

            /// <summary>
            /// The hash is the count itself, which agrees with equality by count.
            /// </summary>
            protected override int GetNonNullHashCode(StatusData obj)
            {
                return obj.QueueCount;
            }
        }

        /// <summary>
        /// Status entry for one document: a count above zero gives the translatable unsaved-changes
        /// text, while zero gives empty text and so clears the message.
        /// </summary>
        private sealed class Status : IClientStatus
        {
            private readonly DocumentHandle handle;
            public readonly StatusData statusData;
            private readonly TString text;

            public Status(DocumentHandle handle, StatusData statusData)
            {
                this.handle = handle;
                this.statusData = statusData;

                if (statusData.QueueCount > 0)
                {
                    text = "Dokumentet innehåller osparade ändringar¤".ToTranslatable();
                }
                else
                {
                    text = TString.Empty;
                }
            }

            DocumentHandle IClientStatus.Handle => handle;

            /// <summary>
            /// Only sets the flag; nothing else is released.
            /// </summary>
            public void Dispose()
            {
                IsDisposed = true;
            }

            public bool IsDisposed { get; private set; }

            TString IClientStatus.Text => text;
        }
    }
}
