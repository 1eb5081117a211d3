/*
 * Wraps another mapper and supplies values from a fixed defaults dictionary when the inner mapper
 * has none. Reads, writes, full paths and callback registration all go to the inner mapper. Only
 * the lookup order is added here: first the inner mapper, then the defaults.
 */
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.WorkInProgress;
using System;
using System.Collections.Generic;
namespace Seldavio.Toolbox
{
  public sealed class DataValueMapperWithDefaults : DataValueMapperBase
  {
    private IReadOnlyDictionary<DataId , Object>         defaults;
    private IDataValueMapper                             innerMapper;
    public DataValueMapperWithDefaults( IReadOnlyDictionary<DataId , Object> defaults , IDataValueMapper innerMapper )
  {
      this.defaults    = defaults;
      this.innerMapper = innerMapper;
    }
    /// <summary>
    /// Callbacks go to the inner mapper, so this instance's own callback set stays empty. The base
    /// SetUntyped therefore builds no deltas here, and notifications come from the inner mapper's
    /// SetUntyped.
    /// </summary>
    public override void RegisterCallback( IDataChangedCallback callback )
    {
      innerMapper.RegisterCallback( callback );
    }

    public override void UnregisterCallback( IDataChangedCallback callback )
    {
      innerMapper.UnregisterCallback( callback );
    }
    public override DataId GetFullDataPath( DataId dataId )
    {
      return innerMapper.GetFullDataPath( dataId );
    }
    protected override void SetValue( IReadOnlyList<DataValue> values )
    {
      innerMapper.SetUntyped( values );
    }
    /// <summary>
    /// If the inner mapper lacks X but defaults hold X=5, this returns 5 and true. A default
    /// therefore counts as an existing value, so writing a value equal to it is filtered out by the
    /// base and never reaches the inner mapper.
    /// </summary>
    protected override bool TryGetValue( DataId dataId , Type type , out Object value )
    {
      value = innerMapper.GetUntyped( dataId , type , out var exist );
      if ( false == exist )
      {
        if ( false == defaults.TryGetValue( dataId , out value ) )
        {
          return false;
        }
      }
      return true;
    }
  }
}
