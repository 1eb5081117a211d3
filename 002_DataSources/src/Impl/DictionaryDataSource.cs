/*
 * Serves values from memory as a read-only initial map overlaid by a delta map of changes, and
 * forwards local changes to a transaction adapter. Reads prefer the delta over the initial values.
 * Writes compare each value with its current value using the type's default comparer, and only
 * changed values go into the delta and are appended to the adapter. Remote transactions arrive
 * through the adapter callback registered in the constructor, overwrite the delta and are reported
 * to registered callbacks. One lock guards the delta and the callback set; callbacks run outside
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Seldavio.Data.Contract;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Data.Impl
{
    public sealed class DictionaryDataSource : IDataValueSource, IDataTransactionAdapterDataCallback
    {
        private static readonly ILogger logger = Logger.GetLogger<DictionaryDataSource>();

        /// <summary>
        /// Overrides for initialValues; an entry here always wins over the initial value for the
        /// same Id.
        /// </summary>
        private readonly Dictionary<DataId, DataValue> delta = new (DataIdComparer.Instance);
        private readonly IReadOnlyDictionary<DataId, DataValue> initialValues;
        private readonly IDataTransactionAdapter dataTransactionWriter;
        private bool isDisposed;

        private readonly HashSet<IDataChangedCallback> callbacks = new (Toolbox.Objects.InstanceComparer<IDataChangedCallback>.Instance);
        private readonly object lockObject = new ();

        public DictionaryDataSource(IReadOnlyDictionary<DataId, DataValue> initialValues, IDataTransactionAdapter dataTransactionWriter)
        {
            this.initialValues = initialValues;
            this.dataTransactionWriter = dataTransactionWriter;
            // Registers this instance so the adapter calls NewTransactions for remote changes.
            dataTransactionWriter.RegisterDataCallback(this);
        }
        
        DataId IDataValueMapper.GetFullDataPath(DataId dataId)
        {
            return dataId;
        }
        
        /// <summary>
        /// Also reports disposed when the adapter is disposed or ProcessMonitor.HasExit is set.
        /// </summary>
        public bool IsDisposed => this.isDisposed || this.dataTransactionWriter.IsDisposed || ProcessMonitor.HasExit;

        IReadOnlyList<DataId> IDataValueSource.GetChildren(DataId dataId)
        {
            lock (this.lockObject)
            {
                // Keys from both maps are combined, so Ids that exist only in the delta are
                // included.
                return this.initialValues.Keys.Concat(this.delta.Keys).GetSubDataIds(dataId);
            }
        }

        IReadOnlyList<DataValue> IDataValueSource.GetAllPersistedValues()
        {
            lock (this.lockObject)
            {
                // Initial values not overridden come first, followed by all delta values, so each
                // Id appears once.
                return this.initialValues.Where(x => !this.delta.ContainsKey(x.Key)).Concat(this.delta).Select(x => x.Value).ToArray();
            }
        }

        /// <summary>
        /// Looks in the delta first, then in the initial values. For a missing Id, valueExist is
        /// false and the result is an empty string for string types or the resolver's default for
        /// any other type.
        /// </summary>
        object? IDataValueMapper.GetUntyped(DataId dataId, Type type, out bool valueExist)
        {
            lock (this.lockObject)
            {
                if (this.delta.TryGetValue(dataId, out var value) || this.initialValues.TryGetValue(dataId, out value))
                {
                    valueExist = true;
                    return value.Value;
                }
            }

            valueExist = false;

            if (type == typeof (string))
            {
                FixLater.Do("A bit of a hack due to xml implementation having empty string as default value for string properties");
                return string.Empty;
            }

            return DefaultValueResolver.GetDefaultValue(type);
        }

        bool IDataValueSource.IsHandledValue(DataId dataId)
        {
            // Every Id is reported as handled.
            return true;
        }

        void IDataValueMapper.RegisterCallback(IDataChangedCallback callback)
        {
            lock (this.lockObject)
            {
                callbacks.Add(callback);
            }
        }

        void IDataValueMapper.UnregisterCallback(IDataChangedCallback callback)
        {
            lock (this.lockObject)
            {
                callbacks.Remove(callback);
            }
        }

        void IDataValueMapper.SendEvent(IDataChangeArgument arguments)
        {
            this.InvokeCallbacks(arguments.ToSingleElementArray());
        }

        /// <summary>
        /// The callback set is copied under the lock and invoked outside it; for each callback all
        /// arguments are delivered in order, and an exception is logged without stopping the
        /// remaining calls.
        /// </summary>
        private void InvokeCallbacks(IReadOnlyList<IDataChangeArgument> arguments)
        {
            IDataChangedCallback[] callbackList;

            lock (this.lockObject)
            {
                callbackList = callbacks.ToArray();
            }

            foreach ( var callback in callbackList )
            {
                foreach (var argument in arguments)
                {
                    try
                    {
                        callback.DataChanged(argument);
                    }
                    catch (Exception e)
                    {
                        logger.Error("Error when forwarding to callbacks", e);
                    }
                }
            }
        }

        void IDataValueMapper.SetUntyped(IReadOnlyList<DataValue> values)
        {
            this.PostAndCheckForChanges(values);
        }

        /// <summary>
        /// A value counts as changed when it differs from its delta entry or, if there is none,
        /// when it is missing from the initial values or differs from them. With initial A=1,
        /// setting A=1 changes nothing; A=2 is stored and appended; A=1 again is compared against
        /// 2, so it is stored and appended.
        /// </summary>
        private void PostAndCheckForChanges(IReadOnlyList<DataValue> values)
        {
            var diffValues = new List<DataValue>(values.Count);

            lock (this.lockObject)
            {
                foreach (var value in values)
                {
                    // The comparer is chosen by the value's declared type.
                    var comparer = DefaultComparerResolver.GetDefaultComparer(value.Type);

                    if (this.delta.TryGetValue(value.Id, out var existingValue))
                    {
                        if (!comparer.Equals(existingValue.Value, value.Value!))
                        {
                            diffValues.Add(value);
                        }
                    }
                    else if (!this.initialValues.TryGetValue(value.Id, out existingValue) || !comparer.Equals(value.Value!, existingValue.Value))
                    {
                        diffValues.Add(value);
                    }
                }
                // Deltas are stored only after all comparisons, so if the same Id appears twice
                // with different values, both are appended and the later one remains in the delta.
                foreach (var value in diffValues)
                {
                    this.delta[value.Id] = value;
                }
            }
            // The adapter is called outside the lock and only when something changed.
            if (diffValues.Count > 0)
            {
                this.dataTransactionWriter.Append(diffValues);
            }
        }
        
        /// <summary>
        /// Only sets the flag; the adapter registration made in the constructor remains.
        /// </summary>
        public void Dispose()
        {
            this.isDisposed = true;
        }

        /// <summary>
        /// Each transaction becomes one remote change argument carrying its user. Each change's
        /// Next value is written into the delta without comparison and is not appended back to the
        /// adapter. Callbacks run after the lock is released.
        /// </summary>
        void IDataTransactionAdapterDataCallback.NewTransactions(IReadOnlyList<IDataTransaction> dataTransactions)
        {
            if (dataTransactions.Count > 0)
            {
                var args = new List<DataChangeArgument>();
                lock (this.lockObject)
                {
                    foreach (var transaction in dataTransactions)
                    {
                        args.Add(new DataChangeArgument(transaction.Changes, transaction.User, ChangeSourceEnum.Remote));

                        foreach (var change in transaction.Changes)
                        {
                            delta[change.Id] = new DataValue(change.Id, change.Type, change.Next);
                        }
                    }
                }
                this.InvokeCallbacks(args);
            }
        }
    }
}
