/*
 * Connects one editor to its document's data root. It registers itself as a data-change callback
 * on the root and as work with the work manager. External changes reported to DataChanged are
 * queued under a lock. Each Execute call drains that queue and hands the changes to per-path and
 * sharing callbacks on the dispatcher. Adapter status callbacks are wrapped so they are marshalled
 * to the dispatcher and can be silenced when unregistered. Flush commits the root before deferring
 * the adapter flush, and Dispose clears all registrations before releasing the adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Document.Model.FileFormat
{
    // Interface för data-innehållet i ett dokument. Varje dokument-editor instans
    // ska ha en instans som stöder denna. Denna instans kapslar data-layern som
    // innehåller dokument-datan som sparas i dokument-formatet.
    public sealed class EditorContent : IEditorContent, IDataChangedCallback, IWork
    {
        private static readonly ILogger logger = Logger.GetLogger<EditorContent>();

        public TimeSpan MinInterval { get; } = TimeSpan.FromSeconds(0.2);
        public readonly RootMapper dataroot;
        private readonly IDispatcher dispatcher;
        private readonly IDataTransactionAdapter dataTransactionAdapter;
        private readonly IUndoHandler undoHandler;
        private readonly IDocumentHistory documentHistory;
        internal DeltaDocumentProviderBase.VeryNaiveMeasurePlanRiskSourceCollection measurePlanItems;
        private readonly object lockObject = new object();
        /// <summary>
        /// Callbacks keyed by full data path, compared with DataIdComparer; several callbacks can
        /// share a path, and FlushEvents looks them up by the ids found in queued changes.
        /// </summary>
        private readonly Dictionary<DataId, List<IExternalChangeCallback>> callbacksByPath = new Dictionary<DataId, List<IExternalChangeCallback>>(DataIdComparer.Instance);
        /// <summary>
        /// Compared by instance identity, so registering the same object twice keeps one entry even
        /// if the type overrides Equals.
        /// </summary>
        private readonly HashSet<ISharingInformationCallback> sharingInfoCallbacks = new HashSet<ISharingInformationCallback>(InstanceComparer<ISharingInformationCallback>.Instance);
        /// <summary>
        /// External change events collected between flushes; guarded by lockObject and emptied by
        /// FlushEvents.
        /// </summary>
        private readonly List<IDataChangeArgument> externalChanges = new List<IDataChangeArgument>();

        /// <summary>
        /// Maps each original status callback to its dispatcher wrapper, so a repeated register
        /// reuses the same wrapper; locked on itself, not on lockObject.
        /// </summary>
        private readonly Dictionary<IDataTransactionAdapterStatusCallback, DataTransactionAdapterStatusCallbackWrapper> callbackWrappers =
            new Dictionary<IDataTransactionAdapterStatusCallback, DataTransactionAdapterStatusCallbackWrapper>(
                InstanceComparer<IDataTransactionAdapterStatusCallback>.Instance);

        /// <summary>
        /// Viewers used by NavigateToRiskItem; locked on the set itself.
        /// </summary>
        private readonly HashSet<IRiskItemViewer> riskItemViewers = new HashSet<IRiskItemViewer>(InstanceComparer<IRiskItemViewer>.Instance);

        public EditorContent(ISeldavioDocument document, bool isReadonly, DocumentHandle handle, RootMapper dataroot, IDispatcher dispatcher,
            IDataTransactionAdapter dataTransactionAdapter, IWorkManager workManager, IImmutableDataManager immutableDataManager, IUndoHandler undoHandler,
            IDocumentHistory documentHistory)
        {
            this.Document = document;
            this.IsReadonly = isReadonly;
            this.Handle = handle;
            this.ImmutableDataManager = immutableDataManager;
            // Passes GetAllPersistedValues as a method group, so values are read from the data
            // source each time ImageService calls it, not captured here.
            this.ImageService = new ImageService(GetAllPersistedValues, immutableDataManager);
            this.undoHandler = undoHandler;
            this.documentHistory = documentHistory;
            this.dataroot = dataroot;
            this.dispatcher = dispatcher;
            this.dataTransactionAdapter = dataTransactionAdapter;
            // Registration happens last, after every field is assigned, so DataChanged and Execute
            // can only reach a fully built instance.
            dataroot.RegisterCallback(this);
            workManager.Add(this);
        }

        public void RefreshMeasurePlanItems()
        {
            // The field is internal and assigned outside this class, so it may still be null here.
            this.measurePlanItems?.Refresh();
        }

        public ISeldavioDocument Document { get; }
        public bool IsReadonly { get; }
        public DocumentHandle Handle { get; }
        public bool IsDisposed { get; private set; }
        public WorkThreadHandling WorkThreadHandling => WorkThreadHandling.Immediate;
        public IImmutableDataManager ImmutableDataManager { get; }
        public IImageService ImageService { get; }
        public PersistenceModeEnum PersistenceMode => dataroot.PersistenceMode;
        IUndoHandler IEditorContent.UndoHandler => undoHandler;
        IDocumentHistory IEditorContent.DocumentHistory => documentHistory;
        int IEditorContent.ManualPersistenceQueueCount => dataroot.PendingChangesCount;
        bool IEditorContent.AllowSaveAs => true;

        private void FlushEvents()
        {
            IDataChangeArgument[] events;
            IReadOnlyDictionary<DataId, IExternalChangeCallback[]> targets;
            ISharingInformationCallback[] sharingCallbacks;
            // The queue and callback lists are copied under the lock, and callbacks run outside
            // it, so a callback can register or unregister without deadlocking or changing this
            // dispatch.
            lock (lockObject)
            {
                events = externalChanges.ToArray();
                // Each changed id appears once; two queued events that both touch path A give a
                // single A here.
                var changedPaths = events.SelectMany(x => x.Changes.Select(z => z.Id)).Distinct(DataIdComparer.Instance).ToArray();
                // Only paths that have registered callbacks are kept, each with a copied array of
                // its callbacks.
                targets = changedPaths
                    .Where(x => callbacksByPath.ContainsKey(x))
                    .ToDictionary(x => x, x => callbacksByPath[x].ToArray(), DataIdComparer.Instance);

                // Cleared in the same lock as the copy, so an event added by DataChanged lands
                // either in this batch or in the next one, never lost between them.
                externalChanges.Clear();
                sharingCallbacks = sharingInfoCallbacks.ToArray();
            }

            // With no sharing callbacks and no matching path callbacks, nothing is dispatched, and
            // the events already cleared from the queue are discarded.
            if ((sharingCallbacks.Length != 0 || targets.Count > 0) && events.Length != 0)
            {
                dispatcher.Invoke(() =>
                {
                    foreach (var change in events)
                    {
                        // One ExternalChange per event, shared by every path callback notified for
                        // that event.
                        var e = new ExternalChange(change.ChangedBy);

                        // Grouping by id means a path callback fires once per event even if the
                        // event lists that id several times, while sharing callbacks still get
                        // each individual change in the group.
                        foreach (var each in change.Changes.GroupBy(x => x.Id, DataIdComparer.Instance))
                        {
                            if (targets.TryGetValue(each.Key, out var arr))
                            {
                                foreach (var callback in arr)
                                {
                                    // Each callback is isolated, so a throwing callback is logged
                                    // and the rest still run.
                                    try
                                    {
                                        callback.OnExternalChange(e);
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error(ex);
                                    }
                                }
                            }

                            foreach (var callback in sharingCallbacks)
                            {
                                // The try surrounds the loop, so an exception skips that
                                // callback's remaining changes in this group only.
                                try
                                {
                                    foreach (var each2 in each)
                                    {
                                        callback.PropertyUpdated(each2, change.ChangedBy);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    logger.Error(ex);
                                }
                            }
                        }
                    }
                });
            }
        }

        private void CheckIfDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        public void Dispose()
        {
            // A second Dispose throws ObjectDisposedException.
            CheckIfDisposed();

            // Set before taking the lock, so DataChanged stops queuing as early as possible.
            IsDisposed = true;
            lock (lockObject)
            {
                callbacksByPath.Clear();
                externalChanges.Clear();
                sharingInfoCallbacks.Clear();
            }

            dataroot.UnregisterCallback(this);
            dataTransactionAdapter.Dispose();
        }

        #region IDataChangeCallback

        void IDataChangedCallback.DataChanged(IDataChangeArgument arguments)
        {
            if (IsDisposed)
                return;

            // Only changes from an external source are queued; local edits never reach the
            // external-change callbacks.
            if (arguments.Source != ChangeSourceEnum.External)
                return;

            lock (lockObject)
            {
                externalChanges.Add(arguments);
            }
        }

        #endregion

        #region IEditorContent

        void IEditorContent.RegisterExternalChangeCallback(IExternalChangeCallback callback)
        {
            // The path is resolved now from the callback's context and property name; an
            // unresolved path means the callback is silently not registered.
            var path = GetFullPath(callback.DataContext, callback.PropertyName);
            if (path.IsNullOrEmpty())
                return;

            lock (lockObject)
            {
                callbacksByPath.AddToList(path, callback);
            }
        }
        
        private static DataId GetFullPath(object context, string propertyName)
        {
            // A context that is not an IPropertyAccessInstance, or a mapper that returns null,
            // yields DataId.Empty so callers can treat both cases alike.
            if (context is IPropertyAccessInstance access)
                return access.Mapper.GetFullDataPath(DataId.Create(propertyName)) ?? DataId.Empty;

            return DataId.Empty;
        }

        void IEditorContent.UnregisterExternalChangeCallback(IExternalChangeCallback callback)
        {
            // The path is recomputed, so unregistering finds the callback only if its context
            // still resolves to the same path as at registration; the list stays in the map even
            // when it becomes empty.
            var path = GetFullPath(callback.DataContext, callback.PropertyName);

            lock (lockObject)
            {
                if (!path.IsNullOrEmpty())
                {
                    if (callbacksByPath.TryGetValue(path, out var list))
                    {
                        list.Remove(callback);
                    }
                }
            }
        }

        #endregion

        public void Execute()
        {
            // Called through IWork by the work manager this instance joined in the constructor;
            // each call drains whatever DataChanged queued since the last one.
            this.FlushEvents();
        }

        #region ISharingInformationCallback

        void IEditorContent.RegisterSharingInformationCallback(ISharingInformationCallback callback)
        {
            lock (lockObject)
            {
                // Checked inside the lock, so a callback cannot be added to the set after Dispose
                // cleared it.
                if (IsDisposed)
                    return;
                sharingInfoCallbacks.Add(callback);
            }
        }

        void IEditorContent.UnregisterSharingInformationCallback(ISharingInformationCallback callback)
        {
            lock (lockObject)
            {
                sharingInfoCallbacks.Remove(callback);
            }
        }

        #endregion

        #region IDataTransactionAdapterStatusCallback

        void IEditorContent.RegisterAdapterStatusCallback(IDataTransactionAdapterStatusCallback callback)
        {
            DataTransactionAdapterStatusCallbackWrapper callbackWrapper;
            lock (callbackWrappers)
            {
                // GetOrAdd creates a wrapper only on first registration of this callback; the
                // adapter registration below runs outside the lock on every call.
                callbackWrapper = callbackWrappers.GetOrAdd(callback, () => new DataTransactionAdapterStatusCallbackWrapper(dispatcher, callback));
            }

            dataTransactionAdapter.RegisterStatusCallback(callbackWrapper);
        }

        void IEditorContent.UnregisterAdapterStatusCallback(IDataTransactionAdapterStatusCallback callback)
        {
            lock (callbackWrappers)
            {
                // The wrapper is not unregistered from the adapter here; marking it disposed makes
                // it drop further notifications, and removing it from the map means a later
                // register creates a fresh wrapper.
                if (callbackWrappers.TryGetValue(callback, out var callbackWrapper))
                {
                    callbackWrapper.IsDisposed = true;
                    callbackWrappers.Remove(callback);
                }
            }
        }

        /// <summary>
        /// Forwards adapter notifications to the original callback through the dispatcher until
        /// IsDisposed is set.
        /// </summary>
        private sealed class DataTransactionAdapterStatusCallbackWrapper : IDataTransactionAdapterStatusCallback
        {
            private readonly IDispatcher dispatcher;
            private readonly IDataTransactionAdapterStatusCallback original;

            public DataTransactionAdapterStatusCallbackWrapper(IDispatcher dispatcher, IDataTransactionAdapterStatusCallback callback)
            {
                this.dispatcher = dispatcher;
                this.original = callback;
            }

            public bool IsDisposed { get; set; }

            void IDataTransactionAdapterStatusCallback.AdapeterStatusChanged(AdapterStatusInformation info)
            {
                // Checked when the adapter calls in, before Invoke; it is not checked again inside
                // the dispatched action.
                if (IsDisposed)
                    return;
                dispatcher.Invoke(() => original.AdapeterStatusChanged(info));
            }

            void IDataTransactionAdapterStatusCallback.PersistedData(ISet<DataId> dataIds)
            {
                if (IsDisposed)
                    return;
                dispatcher.Invoke(() => original.PersistedData(dataIds));
            }
        }

        #endregion

        IDeferred<OperationResult> IEditorContent.Flush()
        {
            // The data root is committed before the adapter flush is wrapped in a Deferred.
            dataroot.Commit();
            return new Deferred<OperationResult>(() => dataTransactionAdapter.Flush());
        }
        
        void IEditorContent.RegisterManualPersistenceQueueCallback(IManualPersistenceQueueChangeCallback callback)
        {
            // These callbacks go straight to the data root, which also backs
            // ManualPersistenceQueueCount.
            dataroot.RegisterCallback(callback);
        }

        void IEditorContent.UnregisterManualPersistenceQueueCallback(IManualPersistenceQueueChangeCallback callback)
        {
            dataroot.UnregisterCallback(callback);
        }

        IDeferred<OperationResult> IEditorContent.NavigateToRiskItem(SchemaRiskItemId schemaRiskItemId)
        {
            IRiskItemViewer riskItemViewer = null;
            lock (riskItemViewers)
            {
                // The set is unordered, so with several viewers registered the one chosen is not
                // defined by registration order.
                riskItemViewer = riskItemViewers.FirstOrDefault();
            }

            // With no viewer registered, the result is an already failed Deferred with a
            // translatable message instead of an exception.
            if (riskItemViewer == null)
                return new Deferred<OperationResult>(OperationResult.GetFail("Kan inte hitta efterfrågat innehåll¤".ToTranslatable()));
            return riskItemViewer.NavigateToRiskItem(schemaRiskItemId);
        }

        void IEditorContent.RegisterRiskItemViewer(IRiskItemViewer riskItemViewer)
        {
            lock (riskItemViewers)
            {
                riskItemViewers.Add(riskItemViewer);
            }
        }

        void IEditorContent.UnregisterRiskItemViewer(IRiskItemViewer riskItemViewer)
        {
            lock (riskItemViewers)
            {
                riskItemViewers.Remove(riskItemViewer);
            }
        }

        public IReadOnlyList<DataValue> GetAllPersistedValues()
        {
            // Read directly from the root's data source on each call; ImageService depends on this
            // through the delegate given in the constructor.
            return this.dataroot.dataSource.GetAllPersistedValues();
        }
    }
}
