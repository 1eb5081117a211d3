/*
 * Routes each data id to the one subset that handles it and forwards path lookups, reads and
 * writes to that subset. The constructor builds the lookup from every subset's HandledData and
 * refuses any id claimed twice. After that, the map is only read. Ids with no subset are skipped
 * on write and answered with a resolved default on read.
 */
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.WorkInProgress;
using System;
using System.Collections.Generic;
namespace Seldavio.Toolbox
{
  public class DataValueMapperProxy : DataValueMapperBase
  {
    /// <summary>
    /// Built once in the constructor with DataIdComparer, so ids match by that comparer and not by
    /// reference.
    /// </summary>
    private readonly IReadOnlyDictionary<DataId , IDataValueMapperSubset> subsetByDataid;
    public DataValueMapperProxy( IReadOnlyList<IDataValueMapperSubset> subsets )
    {
      {
        var d = new Dictionary<DataId , IDataValueMapperSubset>( DataIdComparer.Instance );
        foreach( var subset in subsets )
        {
          foreach ( var dataId in subset.HandledData )
          {
            // Also trips if one subset lists the same id twice, not only when two subsets share
            // it.
            if ( d.TryGetValue( dataId , out var s ) )
            {
              throw new Exception( String.Format("The property {0} is handled by more than one subset" , dataId ) );
            }
            d[ dataId ] = subset;
          }
        }
        subsetByDataid = d;
      }
    }
    public override DataId GetFullDataPath( DataId dataId )
    {
      // Uses the indexer rather than TryGetValue, so an id that no subset handles throws here
      // instead of yielding a default.
      return subsetByDataid[ dataId ].GetFullPropertyPath( dataId );
    }
    [FixLater( "Should we throw if no handler is found?" )]
    protected override void SetValue( IReadOnlyList<DataValue> values )
    {
      // Händelsen för ändringarna skickas av SetUntyped i basklassen
      foreach( var d in values )
      {
        // Values whose id has no subset are skipped silently and the rest of the list is still
        // applied.
        if( subsetByDataid.TryGetValue( d.Id , out var s ) )
        {
          var comparer = s.GetComparer( d.Type );
          var oldValue = s.Get( d.Id , d.Type );
          // Compares with the subset's own comparer for the value's type, so a value equal to the
          // stored one causes no Set call.
          if ( false == comparer.Equals( oldValue , d.Value ) )
          {
            s.Set( d.Id , d.Type , d.Value );
          }
        }
      }
    }
    [FixLater( "Should we throw if no handler is found?" )]
    protected override bool TryGetValue( DataId dataId , Type type , out object value )
    {
      if( subsetByDataid.TryGetValue( dataId , out var s ) )
      {
        value = s.Get( dataId , type );
        return true;
      }
      // A miss still fills value, with what DefaultValueResolver gives for the type, and returns
      // false.
      value = DefaultValueResolver.GetDefaultValue( type );
      return false;
    }
  }
}
