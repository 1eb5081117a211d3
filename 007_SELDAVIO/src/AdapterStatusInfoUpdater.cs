/*
 * Turns data-source adapter callbacks for one open document into entries in the client status
 * list, and closes the editor when the adapter reports a state it cannot recover from. The
 * constructor registers the object with the editor content. After that, status changes arrive
 * through AdapeterStatusChanged and save notifications arrive through PersistedData. Status
 * changes go through SetStatusText, which keeps its one status entry in currentStatus and the
 * previous report in lastInfo, so an Online message appears only when leaving another state.
 * Dispose unregisters the callback; both callbacks and SetStatusText return early once the object
 * is disposed.
 */
using Seldavio.Data;
using Seldavio.Data.Contract;
using Seldavio.Data.Meta;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.QuestionResolvers;
using System;
using System.Collections.Generic;
using System.Linq;
using static Seldavio.UI.Wpf.QuestionResolvers.CeMessageBox;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Resources;

namespace Seldavio
{
    /// <summary>
    /// Det här roliga lilla objektet hanterar status meddelanden som ska dyka upp i klient status listan hos valt dokument.
    /// Meddelanden som passar egenskapade av adaptern. T.ex. hur många ändringar som har sparats i databasen.
    /// </summary>
    public sealed class AdapterStatusInfoUpdater : IDataTransactionAdapterStatusCallback
    {
        private static readonly ILogger logger = Logger.GetLogger<AdapterStatusInfoUpdater>();

        private readonly IEditorContent editorContent;
        private readonly IUITranslator translator;
        private readonly IClientStatusService clientStatusService;
        private readonly IDataMetaResolverManager metaResolverManager;
        /// <summary>
        /// Invoked to close the editor after an unrecoverable status has been logged and shown; if
        /// it is null, nothing is invoked.
        /// </summary>
        private readonly Action forceClose;

        /// <summary>
        /// The adapter-state entry most recently given to the status service. It is disposed at the
        /// start of every status change, so at most one such entry from this object is active at a
        /// time.
        /// </summary>
        private AdapterStatus currentStatus;
        /// <summary>
        /// The last recoverable report, set only in the recoverable branch. It is null until the
        /// first such report, which is why a first Online report shows nothing.
        /// </summary>
        private AdapterStatusInformation lastInfo;

        /// <summary>
        /// Names of this length or longer are not shown in the single-save message; because the
        /// check is strict, 29 characters is the longest name shown.
        /// </summary>
        private const int MAX_LENGTH_OF_DATA_NAME_TO_SHOW = 30;

        public AdapterStatusInfoUpdater(IEditorContent editorContent, IUITranslator translator, IClientStatusService clientStatusService, IDataMetaResolverManager metaResolverManager, Action forceClose)
        {
            editorContent.RegisterAdapterStatusCallback(this);
            this.editorContent = editorContent;
            this.translator = translator;
            this.clientStatusService = clientStatusService;
            this.metaResolverManager = metaResolverManager;
            this.forceClose = forceClose;
        }

        /// <summary>
        /// Also called from SetStatusText on an unrecoverable status, so any callbacks arriving
        /// during or after the message box return early.
        /// </summary>
        public void Dispose()
        {
            editorContent.UnregisterAdapterStatusCallback(this);
            this.IsDisposed = true;
        }

        public bool IsDisposed
        {
            get;
            private set;
        }

        /// <summary>
        /// Status-list entry owned by this updater. It counts as disposed once Dispose is called or
        /// once its optional timeout has passed. That is how the Online message expires, while
        /// offline messages, which have a null timeout, stay until the next change replaces them.
        /// </summary>
        private sealed class AdapterStatus : IClientStatus
        {
            private DocumentHandle handle;
            private TString text;
            private DateTime? timeout;
            private bool isDisposed = false;

            public AdapterStatus(DocumentHandle handle, TString text, DateTime? timeout)
            {
                this.handle = handle;
                this.text = text;
                this.timeout = timeout;
            }

            DocumentHandle IClientStatus.Handle => handle;

            public void Dispose()
            {
                isDisposed = true;
            }

            bool IClientStatus.IsDisposed => isDisposed || ((timeout.HasValue && timeout.Value < DateTime.Now));

            TString IClientStatus.Text => text;
        }

        /// <summary>
        /// Disposes the previous entry first, then either shuts the editor down or posts a new
        /// entry for the state. Statuses other than Online, OfflineHistory and OfflineReadOnly
        /// match no case, which leaves no entry shown because the old one is already gone.
        /// </summary>
        private void SetStatusText(AdapterStatusInformation info)
        {
            if (IsDisposed) return;

            currentStatus?.Dispose();

            
            if (!info.IsRecoverable)
            {
                // Disposing here means lastInfo is not updated and later reports are ignored.
                Dispose();
                string reason;
                // A failed file write gets its own message, and every other unrecoverable status
                // gets the general connection message; both pass the adapter's description as the
                // argument.
                if (info.Status == DataTransactionAdapterStatus.ProblemSavingFile)
                {
                    reason = "En skrivning till filen misslyckades. Om du använder molnlagring, som OneDrive eller Google drive, kan detta bero på ett synkroniseringsproblem i den aktuella tjänsten. Redigeringsfönstret kommer nu att stängas, kontrollera anslutningen och lös eventuella problem innan du fortsätter redigera dokumentet ([ARG0]).¤".ToTranslatable(info.Description).Translate(translator);

                }
                else
                {
                    reason = "Det finns ett problem med kopplingen till datakällan. Kopplingen kan inte återupprättas. Redigeringsfönstret kommer att stängas ([ARG0]).¤".ToTranslatable(info.Description).Translate(translator);
                }
                logger.Info(reason);
                CeMessageBox.Show(reason);

                forceClose?.Invoke();
                return;
            }
            else
            {
                switch (info.Status)
                {
                    case DataTransactionAdapterStatus.Online:
                        // Example: after OfflineReadOnly, an Online report shows a message that
                        // expires 3 seconds later. Online after Online, or Online as the first
                        // report, shows nothing.
                        if (lastInfo != null && lastInfo.Status != DataTransactionAdapterStatus.Online)
                        {
                            this.currentStatus = new AdapterStatus(editorContent.Handle, "Datakällan är online¤".ToTranslatable(), DateTime.Now.Add(TimeSpan.FromSeconds(3)));
                            this.clientStatusService.SetStatus(this.currentStatus);
                        }

                        break;

                    case DataTransactionAdapterStatus.OfflineHistory:
                    case DataTransactionAdapterStatus.OfflineReadOnly:
                        // The adapter's own description is shown with no timeout, so it stays
                        // until the next status change disposes it.
                        this.currentStatus = new AdapterStatus(editorContent.Handle, info.Description, null);
                        this.clientStatusService.SetStatus(this.currentStatus);
                        break;
                }

                this.lastInfo = info;
            }
        }

        void IDataTransactionAdapterStatusCallback.AdapeterStatusChanged(AdapterStatusInformation info)
        {
            if (IsDisposed) return;

            this.SetStatusText(info);
        }

        /// <summary>
        /// Posts short-lived save messages that this object does not track. An empty set shows
        /// nothing, and more than one id shows the count. A single id shows the data's name only
        /// when its metadata resolves, the name has no backslash and is shorter than
        /// MAX_LENGTH_OF_DATA_NAME_TO_SHOW; otherwise it shows a generic document-saved message.
        /// Example: a 35-character name falls back to the generic message.
        /// </summary>
        void IDataTransactionAdapterStatusCallback.PersistedData(ISet<DataId> dataIds)
        {
            if (IsDisposed) return;
            if (dataIds.Count > 0)
            {
                if (dataIds.Count > 1)
                {
                    clientStatusService.SetStatus(new ShortLivedStatusUpdate("Sparade [ARG0] ändringar¤arg0=heltal större än 1".ToTranslatable(dataIds.Count.ToString()), editorContent.Handle, 3 * 1000));
                }
                else
                {
                    var meta = metaResolverManager.ResolveMeta(dataIds.First());
                    if (meta != null && !meta.Name.Value.Contains(@"\") && meta.Name.Value.Length < MAX_LENGTH_OF_DATA_NAME_TO_SHOW)
                    {
                        clientStatusService.SetStatus(new ShortLivedStatusUpdate("Sparade \"[ARG0]\"¤".ToTranslatable(meta.Name), editorContent.Handle, 3 * 1000));
                    }
                    else
                    {
                        clientStatusService.SetStatus(new ShortLivedStatusUpdate("Sparade dokumentet¤".ToTranslatable(), editorContent.Handle, 3 * 1000));
                    }
                }
            }
        }
    }
}
