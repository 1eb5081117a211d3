/*
 * Wraps an inner queueable data source and records, for each write, the values it replaces so the
 * write can be undone and redone. SetUntyped captures current inner values, adds them to the open
 * top undo item if it is unclosed and under 80 ms old (otherwise to a new item), clears the redo
 * stack and then writes through. Undo pops an item, pushes a redo item holding its new values and
 * a transition text, then writes the previous values back and raises one event. Redo reverses
 * this, capturing current values into a fresh undo item first. One lock guards both stacks;
 * inner-source writes and events run outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Seldavio.Data.Contract;
using Seldavio.Data.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;

// ReSharper disable NonAtomicCompoundOperator
#pragma warning disable CS8604
#pragma warning disable CS8602
#pragma warning disable CS8600
#pragma warning disable CS8625

namespace Seldavio.Data.Impl
{
    /// <summary>
    /// An implementation of IDataValueSource that allows for operations to be undone and redone. Uses a fixed
    /// stack size for undo steps and removes redo steps when a new operation is performed.
    /// </summary>
    public sealed class DataSourceWithUndo : IQueueableDataValueSource, IUndoHandler
    {
        private static readonly ILogger logger = Logger.GetLogger<DataSourceWithUndo>();
        
        /// <summary>
        /// Holds the real values; every read, write, persistence call and callback registration is
        /// delegated to it.
        /// </summary>
        private IQueueableDataValueSource innersource;
        /// <summary>
        /// Used only by GetTransition to turn value changes into descriptive text.
        /// </summary>
        private IDataMetaResolverManager dataMetaResolverManager;
        /// <summary>
        /// Values to reapply on redo, plus a text computed when the undo happened so GetRedoText
        /// needs no resolution.
        /// </summary>
        private sealed record RedoItem(IReadOnlyList<DataValue> Values, TString Text);

        /// <summary>
        /// One undoable step, which may combine several SetUntyped calls made in quick succession.
        /// </summary>
        private sealed class UndoItem
        {
            /// <summary>
            /// Window after creation during which later writes join this item while it is open;
            /// with the item created at time t, a write at t+50 ms joins it and one at t+90 ms
            /// starts a new item.
            /// </summary>
            public static readonly TimeSpan OperationTimeout = TimeSpan.FromMilliseconds(80);
            /// <summary>Tracks the series of discrete changes that take place when undoing</summary>
            public List<DataValue> PreviousState { get; } = new();
            /// <summary>Tracks new values occurring in a single undo-item</summary>
            /// <remarks>See <see cref="PreviousState"/></remarks>
            public List<DataValue> StateChange { get; } = new();

            public UndoItem()
            {
                // Local clock time, compared against DateTime.Now in SetUntyped.
                CreatedAt = DateTime.Now;
            }

            /// <summary>
            /// After closing, no later write joins this item, even inside the timeout window.
            /// </summary>
            public void Close()
            {
                IsClosed = true;
            }

            public bool IsClosed { get; private set; }
            public DateTime CreatedAt { get; }
        }
        
        /// <summary>
        /// Passed as the capacity of the LimitedStack that holds undo items.
        /// </summary>
        private const int UNDO_STEPS = 100;
        
        private readonly Toolbox.Collections.LimitedStack<UndoItem> undoStack;
        private readonly Stack<RedoItem> redoStack;
        /// <summary>
        /// Guards both stacks; the inner source is not accessed under this lock for writes or
        /// events.
        /// </summary>
        private readonly object lockObject;

        private bool isDisposed;

        public DataSourceWithUndo(IQueueableDataValueSource innersource, IDataMetaResolverManager dataMetaResolverManager)
        {
            this.innersource = innersource;
            this.dataMetaResolverManager = dataMetaResolverManager;
            this.undoStack = new Toolbox.Collections.LimitedStack<UndoItem>(UNDO_STEPS);
            this.redoStack = new Stack<RedoItem>();
            this.lockObject = new object();
        }
        
        /// <summary>
        /// Also reports disposed when only the inner source has been disposed.
        /// </summary>
        public bool IsDisposed => this.isDisposed || this.innersource.IsDisposed;
        
        /// <summary>
        /// Stacks are cleared under the lock before the flag is set and the inner source is
        /// disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            lock (this.lockObject)
            {
                this.undoStack.Clear();
                this.redoStack.Clear();
            }
            this.isDisposed = true;
            this.innersource.Dispose();
        }
        
        /// <summary>
        /// Returns false with null output when there is nothing to undo.
        /// </summary>
        public bool Undo(out IReadOnlyList<DataValue>? restoredValues)
        {
            restoredValues = null;
            bool writeValue;
            lock (this.lockObject)
            {
                if (this.undoStack.TryPop(out var undoItem))
                {
                    // The redo item keeps the item's new values to reapply, and its text describes
                    // the move from the new values back to the previous ones.
                    this.redoStack.Push(new RedoItem(undoItem.StateChange, GetTransition(undoItem.StateChange, undoItem.PreviousState)));
                    // PreviousState is appended in write order, so reversing puts the values
                    // captured first at the end of the list.
                    restoredValues = undoItem.PreviousState.AsEnumerable().Reverse().ToArray();
                    writeValue = true;
                }
                else
                {
                    writeValue = false;
                }
            }
            // The inner source is written outside the lock, after the stacks have been updated.
            if (!writeValue) return false;
            
            this.UpdateInnerSourceAndSendEvents(restoredValues);

            return true;
        }

        /// <summary>
        /// Builds one delta per value from the inner source's current value to the value being set,
        /// writes all values in one call, then sends a single local event with an empty user
        /// string; null or empty input does nothing.
        /// </summary>
        private void UpdateInnerSourceAndSendEvents(IReadOnlyList<DataValue>? valuesToSet)
        {
            if (!valuesToSet.IsNullOrEmpty())
            {
                var arguments = new List<IDataValueDelta>();

                foreach (var value in valuesToSet)
                {
                    // The old value is read here, before SetUntyped below, so each delta carries
                    // the pre-change value.
                    arguments.Add(new DataValueDelta(value.Id, value.Type, this.innersource.GetUntyped(value.Id, value.Type, out _), value.Value));
                }

                this.innersource.SetUntyped(valuesToSet);

                var args = new DataChangeArgument(arguments, string.Empty, ChangeSourceEnum.Local);

                var changedValueIds = valuesToSet.Select(value => value.Id).Distinct(DataIdComparer.Instance).ToArray();
                this.innersource.SendEvent(args);
            }
        }
        
        public bool Redo(out IReadOnlyList<DataValue>? redoneValues)
        {
            redoneValues = null;
            lock (this.lockObject)
            {
                if (this.redoStack.TryPop(out var redoItem))
                {
                    redoneValues = redoItem.Values;

                    // A fresh item is pushed with PreviousState taken from the inner source's
                    // current values, so undoing the redo restores the state as it was just before
                    // it.
                    var undoItem = new UndoItem();
                    undoItem.StateChange.AddRange(redoneValues);
                    // This query is lazy, but AddRange enumerates it at once, inside the lock and
                    // before the write below.
                    var currentStateValues = redoneValues.Select(x => new DataValue(x.Id, x.Type, this.innersource.GetUntyped(x.Id, x.Type, out _)));
                    undoItem.PreviousState.AddRange(currentStateValues);
                        
                    // The new item is left open, so a SetUntyped within 80 ms can join it unless
                    // CloseCurrent is called.
                    this.undoStack.Push(undoItem);
                }
                else
                {
                    // Returns false with null output when the redo stack is empty.
                    return false;
                }
            }

            // Written outside the lock, like Undo.
            this.UpdateInnerSourceAndSendEvents(redoneValues);
            return true;
        }
        
        public int RedoStackCount
        {
            get { lock (this.lockObject) return this.redoStack.Count; }
        }
        
        public int UndoStackCount
        {
            get { lock (this.lockObject) return this.undoStack.Count; }
        }

        /// <summary>
        /// These members forward to the inner source unchanged.
        /// </summary>
        public int PendingChangesCount => this.innersource.PendingChangesCount;
        public PersistenceModeEnum PersistenceMode => this.innersource.PersistenceMode;
        IReadOnlyList<DataId> IDataValueSource.GetChildren(DataId dataId) => this.innersource.GetChildren(dataId);
        DataId IDataValueMapper.GetFullDataPath(DataId dataId) => this.innersource.GetFullDataPath(dataId);
        object IDataValueMapper.GetUntyped(DataId dataId, Type type, out bool valueExist) => this.innersource.GetUntyped(dataId, type, out valueExist);
        bool IDataValueSource.IsHandledValue(DataId dataId) => this.innersource.IsHandledValue(dataId);
        void IDataValueMapper.RegisterCallback(IDataChangedCallback callback) => this.innersource.RegisterCallback(callback);
        void IDataValueMapper.UnregisterCallback(IDataChangedCallback callback) => this.innersource.UnregisterCallback(callback);
        void IDataValueMapper.SendEvent(IDataChangeArgument arguments) => this.innersource.SendEvent(arguments);

        /// <summary>
        /// Ends the current grouping so the next recorded write starts a new undo item; does
        /// nothing when the undo stack is empty.
        /// </summary>
        public void CloseCurrent()
        {
            lock (this.lockObject)
            {
                if (this.undoStack.TryPeek(out var item))
                {
                    item.Close();
                }
            }
        }

        /// <summary>
        /// Records previous values for undo, then writes through to the inner source; null or empty
        /// input does nothing.
        /// </summary>
        void IDataValueMapper.SetUntyped(IReadOnlyList<DataValue> values)
        {
            if (!values.IsNullOrEmpty())
            {
                var previousStateValues = new List<DataValue>();
                
                foreach (var value in values)
                {
                    // Read before any change so it reflects the value this write replaces.
                    var currentValue = this.innersource.GetUntyped(value.Id, value.Type, out var _);
                    // For a string whose Id leaf ends with "#" and whose current value is empty,
                    // the recorded previous state is the string form of a
                    // CollectionItemHeaderProperty built from -1, and it is recorded even if
                    // nothing else differs.
                    if (value.Type == typeof(string) && value.Id.Leaf.EndsWith("#"))
                    {
                        if (currentValue is string { Length: 0 })
                        {
                            var newEnumValue = CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(-1));
                            previousStateValues.Add(new DataValue(value.Id, value.Type, newEnumValue));
                            continue;
                        }
                    }

                    // Comparison is by reference, so equal values held in different objects still
                    // count as a change.
                    if (!ReferenceEquals(value.Value, currentValue))
                    {
                        previousStateValues.Add(new DataValue(value.Id, value.Type, currentValue));
                    }
                }

                // When nothing differs, the undo and redo stacks are left untouched, but the
                // values are still written below.
                if (previousStateValues.Count > 0)
                {
                    lock (this.lockObject)
                    {
                        // Any recorded change discards the redo history.
                        this.redoStack.Clear();

                        UndoItem undoItem = null!;
                        // If we have an open undo stack then we are within a set of operations that need 
                        // to be undone at once
                        if (this.undoStack.TryPeek(out var nextItem) && !nextItem.IsClosed)
                        {
                            // We only continue with the open stack if our current time is less than the opening time + operation delay
                            if (nextItem.CreatedAt.Add(UndoItem.OperationTimeout) > DateTime.Now)
                            {
                                undoItem = nextItem;
                            }
                        }

                        // Either no open stack or we are the first of a new set of changes
                        if (undoItem == null)
                        {
                            // The new item is open and timed from now, so writes in the next 80 ms
                            // join it.
                            undoItem = new UndoItem();
                            this.undoStack.Push(undoItem);
                        }
                        // PreviousState receives only the values that differed, while StateChange
                        // receives every value passed in.
                        undoItem.PreviousState.AddRange(previousStateValues);
                        undoItem.StateChange.AddRange(values);

                    }
                }
                // The write happens after the undo item is updated and outside the lock.
                this.innersource.SetUntyped(values);
            }
        }

        /// <summary>
        /// Maps the target values by Id, with the last entry winning for duplicate Ids, and asks
        /// the resolver for a transition text for each source value whose Id is also in the target.
        /// Ids not in the target are skipped. Duplicate texts are dropped and the rest are joined
        /// with ", ". For example, from {A, B} to {A} yields only A's text.
        /// </summary>
        private TString GetTransition(IReadOnlyList<DataValue> from, IReadOnlyList<DataValue> to)
        {
            var valuesMap = new Dictionary<DataId, DataValue>(DataIdComparer.Instance);
            foreach (var value in to) valuesMap[value.Id] = value;
            var texts = new List<TString>();
            foreach (var value in from)
            {
                if (valuesMap.TryGetValue(value.Id, out var newValue))
                {
                    texts.Add(this.dataMetaResolverManager.ResolveDelta(value.Id, value.Value, newValue.Value).Transition);
                }
            }
            return TString.Join(", ", texts.Distinct(TStringComparer.Ordinal).EnsureList());
        }

        public void ClearUndoStack()
        {
            lock (this.lockObject)
            {
                this.undoStack.Clear();
                this.redoStack.Clear();
            }
        }

        /// <summary>
        /// Describes the top undo item as the move from its previous values to its new values;
        /// fails when the stack is empty.
        /// </summary>
        ITryResult<TString> IUndoHandler.GetUndoText()
        {
            UndoItem? undoItem = null;
            lock (this.lockObject)
            {
                if (this.undoStack.TryPeek(out var item))
                {
                    undoItem = item;
                }
            }

            if (undoItem != null)
            {
                // The lists are copied to arrays here, after the lock has been released.
                return TryResult<TString>.GetSuccess(GetTransition(undoItem.PreviousState.ToArray(), undoItem.StateChange.ToArray()));
            }

            return TryResult<TString>.Fail;
        }

        /// <summary>
        /// Returns the text stored when the top redo item was created; fails when the redo stack is
        /// empty.
        /// </summary>
        ITryResult<TString> IUndoHandler.GetRedoText()
        {
            lock (this.lockObject)
            {
                if (this.redoStack.Count > 0)
                {
                    return TryResult<TString>.GetSuccess(this.redoStack.Peek().Text);
                }
            }

            return TryResult<TString>.Fail;   
        }

        /// <summary>
        /// Commit and the queue members below forward to the inner source.
        /// </summary>
        public void Commit()
        {
            this.innersource.Commit();
        }

        public IReadOnlyList<DataValue> DequeueAll()
        {
            return this.innersource.DequeueAll();
        }

        public void RegisterCallback(IManualPersistenceQueueChangeCallback callback)
        {
            this.innersource.RegisterCallback(callback);
        }

        public void UnregisterCallback(IManualPersistenceQueueChangeCallback callback)
        {
            this.innersource.UnregisterCallback(callback);
        }
        
        IReadOnlyList<DataValue> IDataValueSource.GetAllPersistedValues()
        {
            return this.innersource.GetAllPersistedValues();
        }
    }
}
