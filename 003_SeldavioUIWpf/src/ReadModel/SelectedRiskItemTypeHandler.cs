/*
 * Keeps one shared selection of risk item types per document: the selection is stored as a JSON id
 * array in the document's SelectedRiskItemTypeIdsJson property, and a parsed set is cached beside
 * it. Add and Remove write a new copy of the set back to the document. When the document reports a
 * change to that property, registered callbacks get the added and removed ids. SelectionChanged
 * listeners are notified afterwards.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Serialization;
using System.Linq;

#endregion

namespace Seldavio.UI.Wpf.ReadModel;

public sealed class SelectedRiskItemTypeHandler
{
    // Svag nyckel: ett stängt dokument och dess hanterare släpps tillsammans
    private static readonly ConditionalWeakTable<ISeldavioDocument, SelectedRiskItemTypeHandler> knownHandlers = new ConditionalWeakTable<ISeldavioDocument, SelectedRiskItemTypeHandler>();

    private readonly ISeldavioDocument document;

    /// <summary>
    /// Cached parse of the document's JSON; null means not yet built or dropped, so the next read
    /// parses again.
    /// </summary>
    private HashSet<RiskItemTypeId>? state;

    public event EventHandler? SelectionChanged;

    public static SelectedRiskItemTypeHandler Get(ISeldavioDocument document)
    {
        // GetValue creates at most one handler per document instance, so every caller sees the
        // same cache and callbacks.
        return knownHandlers.GetValue(document, (ISeldavioDocument d) => new SelectedRiskItemTypeHandler(d));
    }

    private readonly object lockObject = new object();

    private readonly HashSet<ICallback> callbacks = new HashSet<ICallback>(InstanceComparer<ICallback>.Instance);

    private SelectedRiskItemTypeHandler(ISeldavioDocument document)
    {
        this.document = document;
        // Documents without INotifyPropertyChanged never refresh the cache, so outside edits to
        // the JSON stay unseen.
        if (document is INotifyPropertyChanged notifyChanged)
        {
            notifyChanged.PropertyChanged += delegate (object? s, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "SelectedRiskItemTypeIdsJson")
                {
                    ICallback[]? callbackArray = null;
                    RiskItemTypeId[]? added = null;
                    RiskItemTypeId[]? removed = null;

                    lock (this.lockObject)
                    {
                        // A diff needs a previous state and someone to receive it; otherwise the
                        // cache is dropped and rebuilt lazily. For example, state {A,B} and new
                        // JSON {B,C} give added [C] and removed [A].
                        if (state != null && callbacks.Count > 0)
                        {
                            callbackArray = callbacks.ToArray();
                            HashSet<RiskItemTypeId> newState = CreateState();
                            added = newState.Where(x => !state.Contains(x)).ToArray();
                            removed = state.Where(x => !newState.Contains(x)).ToArray();
                            state = newState;
                        }
                        else
                        {
                            state = null;
                        }
                    }

                    // Callbacks run on a snapshot outside the lock, so a callback may register or
                    // unregister without changing the loop.
                    if (callbackArray is not null)
                    {
                        foreach (ICallback callback in callbackArray)
                        {
                            callback.SelectedRisksChanged(added, removed);
                        }
                    }

                    // Raised on every change of the property, even when no diff was computed.
                    this.SelectionChanged?.Invoke(this, new EventArgs());
                }
            };
        }
    }

    /// <summary>
    /// Null or empty text yields an empty set, and duplicate ids in the JSON collapse into one
    /// entry.
    /// </summary>
    public static HashSet<RiskItemTypeId> GetSelectedTypeIds(string? selectedRiskItemTypeIdsJson)
    {
        var result = new HashSet<RiskItemTypeId>(IdComparer<RiskItemTypeId>.Instance);
        if (!string.IsNullOrEmpty(selectedRiskItemTypeIdsJson))
        {
            RiskItemTypeId[] typesIds = JSon.FromJson<RiskItemTypeId[]>(selectedRiskItemTypeIdsJson);
            foreach (var id in typesIds)
            {
                result.Add(id);
            }
        }
        return result;
    }

    public static string GetSelectedTypeIdsString(IEnumerable<RiskItemTypeId> riskItemTypeIds)
    {
        // Unlike SetArray, this drops duplicates but keeps the input order rather than sorting.
        return JSon.ToJson(riskItemTypeIds.EnsureList().Distinct(IdComparer<RiskItemTypeId>.Instance).ToArray());
    }

    private HashSet<RiskItemTypeId> CreateState()
    {
        return GetSelectedTypeIds(this.document.SelectedRiskItemTypeIdsJson);
    }

    private HashSet<RiskItemTypeId> GetHashset()
    {
        lock (this.lockObject)
        {
            if (state == null)
            {
                this.state = CreateState();
            }
            return this.state;
        }
    }

    public IReadOnlyList<RiskItemTypeId> GetAll()
    {
        return GetHashset().EnsureList();
    }

    public bool Contains(RiskItemTypeId id)
    {
        return GetHashset().Contains(id);
    }

    public void Add(RiskItemTypeId id)
    {
        lock (lockObject)
        {
            // The set is copied rather than changed in place, because the change handler diffs
            // against the old state. C# locks are reentrant, so a notification raised by the
            // setter on this thread does not deadlock.
            HashSet<RiskItemTypeId> newState = new HashSet<RiskItemTypeId>(GetHashset(), IdComparer<RiskItemTypeId>.Instance);
            if (newState.Add(id))
            {
                SetArray(newState);
                this.state = newState;
            }
        }
    }

    private void SetArray(IEnumerable<RiskItemTypeId> source)
    {
        // Sorting by ProviderId then ItemId makes the same selection always serialize to the same
        // JSON.
        var array = source.OrderBy(static x => x.ProviderId).ThenBy(static x => x.ItemId).ToArray();
        if (array.Length == 0)
        {
            // An empty selection is stored as an empty string, which GetSelectedTypeIds reads back
            // as an empty set.
            document.SelectedRiskItemTypeIdsJson = string.Empty;
            return;
        }
        this.document.SelectedRiskItemTypeIdsJson = JSon.ToJson(array);
    }

    public void Remove(RiskItemTypeId id)
    {
        lock (lockObject)
        {
            HashSet<RiskItemTypeId> hashSet = new HashSet<RiskItemTypeId>(GetHashset(), IdComparer<RiskItemTypeId>.Instance);
            if (hashSet.Remove(id))
            {
                SetArray(hashSet);
                this.state = hashSet;
            }
        }
    }

    public void RegiserCallback(ICallback callback)
    {
        lock (this.lockObject)
        {
            this.callbacks.Add(callback);
        }
    }

    public void UnregisterCalllback(ICallback callback)
    {
        lock (this.lockObject)
        {
            this.callbacks.Remove(callback);
        }
    }

    public interface ICallback
    {
        void SelectedRisksChanged(IReadOnlyList<RiskItemTypeId> added, IReadOnlyList<RiskItemTypeId> removed);
    }
}
