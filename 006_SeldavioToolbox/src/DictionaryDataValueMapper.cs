using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Toolbox
{
  /// <summary>A data value mapper that keeps its values in memory.</summary>
  public class DictionaryDataValueMapper : DataValueMapperBase
  {
    /// <summary>
    /// Keys are matched through DataIdComparer.Instance, not through DataId's own equality.
    /// </summary>
    private readonly Dictionary<DataId, (Type type, object Value)> values = new(DataIdComparer.Instance);

    public IReadOnlyList<DataId> GetKeys()
    {
      lock (values)
      {
        // Copied inside the lock, so callers can enumerate the keys while other threads write.
        return values.Keys.ToArray();
      }
    }

    /// <summary>Gets all values and empties the mapper.</summary>
    public IReadOnlyList<KeyValuePair<DataId, (Type type, object Value)>> GetAndClear()
    {
      lock (values)
      {
        var all = values.ToArray();
        values.Clear();
        return all;
      }
    }

    protected override bool TryGetValue(DataId dataId, Type type, out object value)
    {
      lock (values)
      {
        // The stored type is not checked; on a miss the default tuple is read, so value is null.
        var found = values.TryGetValue(dataId, out var stored);
        value = stored.Value;
        return found;
      }
    }

    protected override void SetValue(IReadOnlyList<DataValue> newValues)
    {
      lock (values)
      {
        // Within one batch, a later entry for the same id overwrites an earlier one.
        foreach (var value in newValues)
          values[value.Id] = (value.Type, value.Value);
      }
    }

    public override DataId GetFullDataPath(DataId dataId) => dataId;
  }
}
