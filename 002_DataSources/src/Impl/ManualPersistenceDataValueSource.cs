/*
 * Wraps an IDataValueSource so that writes wait in a pending queue until Commit or DequeueAll
 * instead of reaching the inner source. Reads check the queue first and fall back to the inner
 * source; children, paths, handled checks, data-change callbacks and disposal go straight to the
 * inner source. Every pending entry carries an increasing index so a flush keeps the order of the
 * latest writes. One lock guards the queue, the index and the queue-change callbacks, and those
 * callbacks run outside it whenever the pending count changes.
 */
namespace Seldavio.Data.Impl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Seldavio.Data.Contract;
    using Seldavio.Toolbox;
    using Seldavio.Toolbox.Objects;

    public sealed class ManualPersistenceDataValueSource : IQueueableDataValueSource
    {
        IDataValueSource inner;
        /// <summary>
        /// Next ordering number for a pending entry; reset to 0 whenever the queue is emptied.
        /// </summary>
        int index = 0;

        public ManualPersistenceDataValueSource(IDataValueSource inner)
        {
            this.inner = inner;
        }

        bool IDataValueMapper.IsDisposed => inner.IsDisposed;
        int IQueueableDataValueSource.PendingChangesCount
        {
            get
            {
                lock (lockObject)
                {
                    return pendingChanges.Count;
                }
            }
        }

        PersistenceModeEnum IQueueableDataValueSource.PersistenceMode => PersistenceModeEnum.Manual;

        void IDisposable.Dispose()
        {
            inner.Dispose();
        }

        IReadOnlyList<DataId> IDataValueSource.GetChildren(DataId dataId)
        {
            return inner.GetChildren(dataId);
        }

        DataId IDataValueMapper.GetFullDataPath(DataId dataId)
        {
            return inner.GetFullDataPath(dataId);
        }

        object IDataValueMapper.GetUntyped(DataId dataId, Type type, out bool valueExist)
        {
            lock (lockObject)
            {
                // A queued value wins over the inner source and is returned as stored, without
                // using the requested type.
                if (pendingChanges.TryGetValue(dataId, out var pendingValue))
                {
                    valueExist = true;
                    return pendingValue.Value.Value;
                }
            }

            return inner.GetUntyped(dataId, type, out valueExist);
        }

        void IDataValueMapper.SetUntyped(IReadOnlyList<DataValue> values)
        {
            IManualPersistenceQueueChangeCallback[] callbacksForFire = null;
            int previousCount, currentCount;

            lock (lockObject)
            {
                previousCount = pendingChanges.Count;
                foreach (var value in values)
                {
                    // Writing an already queued key back to the value the inner source holds drops
                    // it from the queue. Example: inner A=0, setting A=1 queues A, then setting
                    // A=0 removes it and the count falls by one. A key not yet queued is always
                    // queued, even if it equals the stored value.
                    if (pendingChanges.TryGetValue(value.Id, out var oldValue))
                    {
                        var data = inner.GetUntyped(value.Id, value.Type, out var valueExist);
                        if (valueExist && DefaultComparerResolver.GetDefaultComparer(value.Type).Equals(value.Value, data))
                        {
                            pendingChanges.Remove(value.Id);
                        }
                        else
                        {
                            // A replaced entry gets a fresh index, so it moves behind the other
                            // queued writes.
                            pendingChanges[value.Id] = new Container(this.index++, value);
                        }
                    }
                    else
                    {
                        pendingChanges[value.Id] = new Container(this.index++, value);
                    }
                }

                currentCount = pendingChanges.Count;
                // Callbacks are copied under the lock and fired after it is released, only when
                // the count changed; replacing a queued value fires nothing.
                if (previousCount != currentCount)
                    callbacksForFire = callbacks.ToArray();
            }

            if (callbacksForFire != null)
            {
                foreach (var callback in callbacksForFire)
                    callback.ManualPersistenceQueueChanged(currentCount);
            }
        }

        bool IDataValueSource.IsHandledValue(DataId dataId)
        {
            return inner.IsHandledValue(dataId);
        }


        void IDataValueMapper.RegisterCallback(IDataChangedCallback? callback)
        {
            inner.RegisterCallback(callback);
        }

        void IDataValueMapper.SendEvent(IDataChangeArgument? arguments)
        {
            inner.SendEvent(arguments);
        }

        void IDataValueMapper.UnregisterCallback(IDataChangedCallback callback)
        {
            inner.UnregisterCallback(callback);
        }


        IReadOnlyList<DataValue> IQueueableDataValueSource.DequeueAll()
        {
            lock (lockObject)
            {
                // Hands the queued values out in write order and empties the queue without writing
                // them to the inner source.
                var valuesToPersist = pendingChanges.Values.OrderBy(x => x.Index).Select(x => x.Value).ToArray();
                pendingChanges.Clear();
                index = 0;
                return valuesToPersist;
            }
        }


        IReadOnlyList<DataValue> IDataValueSource.GetAllPersistedValues()
        {
            return this.inner.GetAllPersistedValues();
        }

        void IQueueableDataValueSource.Commit()
        {
            DataValue[] valuesToPersist = null;
            IManualPersistenceQueueChangeCallback[] callbacksForFire = null;

            lock (lockObject)
            {
                // An empty queue writes nothing and fires no callbacks.
                if (pendingChanges.Count > 0)
                {
                    valuesToPersist = pendingChanges.Values.OrderBy(x => x.Index).Select(x => x.Value).ToArray();
                    pendingChanges.Clear();
                    index = 0;
                    callbacksForFire = callbacks.ToArray();
                }
            }

            if (valuesToPersist != null)
            {
                // The inner write happens outside the lock, after the queue was already cleared;
                // listeners are then told the count is 0.
                inner.SetUntyped(valuesToPersist);

                foreach (var callback in callbacksForFire)
                    callback.ManualPersistenceQueueChanged(0);
            }
        }

        void IQueueableDataValueSource.RegisterCallback(Contract.IManualPersistenceQueueChangeCallback callback)
        {
            lock (lockObject)
            {
                callbacks.Add(callback);
            }
        }

        void IQueueableDataValueSource.UnregisterCallback(Contract.IManualPersistenceQueueChangeCallback callback)
        {
            lock (lockObject)
            {
                callbacks.Remove(callback);
            }
        }

        private sealed record Container(int Index, DataValue Value);
        /// <summary>
        /// Pending writes keyed by id, compared with DataIdComparer.
        /// </summary>
        private readonly Dictionary<DataId, Container> pendingChanges = new(DataIdComparer.Instance);
        private readonly object lockObject = new();

        private readonly HashSet<IManualPersistenceQueueChangeCallback> callbacks = new(InstanceComparer<IManualPersistenceQueueChangeCallback>.Instance);
    }
}
