/*
 * Keeps immutable data readers in memory by id, supporting add, remove and reader lookup.
 */
using System.Collections.Generic;
using Seldavio.Data.Contract;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Wizards.UI;

public class WizardInMemoryDataManager
    : IImmutableDataManager, IImmutableDataReaderSource
{
    /// <summary>
    /// Static, so every instance of this manager shares one dictionary, and entries outlive any
    /// single instance.
    /// </summary>
    private static readonly Dictionary<ImmutableDataId, IImmutableDataReader> data = new Dictionary<ImmutableDataId, IImmutableDataReader>();

    public OperationResult<ZenonEmpty> Add(ImmutableDataId id, IImmutableDataReader source)
    {
        // A duplicate id keeps the first reader and still reports success.
        if (data.ContainsKey(id))
        {
            return ZenonEmpty.Empty.AsSuccess();
        }

        data.Add(id, source);
        return ZenonEmpty.Empty.AsSuccess();
    }

    public OperationResult<ZenonEmpty> Remove(ImmutableDataId id)
    {
        // Removing an unknown id also counts as success.
        if (!data.ContainsKey(id))
        {
            return ZenonEmpty.Empty.AsSuccess();
        }

        data.Remove(id);

        return ZenonEmpty.Empty.AsSuccess();
    }

    public ITryResult<IImmutableDataReader> TryGetReader(ImmutableDataId id)
    {
        // A missing id yields the Fail result rather than an exception.
        if (!data.TryGetValue(id, out var value))
        {
            return TryResult<IImmutableDataReader>.Fail;
        }
        else
        {
            return TryResult<IImmutableDataReader>.GetSuccess(value);
        }
    }
}
