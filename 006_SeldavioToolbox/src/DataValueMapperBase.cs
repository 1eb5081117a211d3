/*
 * Maps data ids to values through the abstract TryGetValue and SetValue, and adds change detection
 * and notification on top. SetUntyped collapses duplicate ids and drops values that match what is
 * already stored. It then records old and new values for each remaining change, writes them in one
 * SetValue call and sends one event to the registered callbacks. Callbacks live in a locked set
 * with a cached snapshot list. A per-type comparer is built from the overridable GetComparer<T>.
 */
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Seldavio.Toolbox
{
  public abstract class DataValueMapperBase : IDataValueMapper
  {
    private bool                isDisposed;
    /// <summary>
    /// Snapshot of the callback set handed to senders; reset to null on every successful add or
    /// remove so the next GetCallbacks rebuilds it, while lists already handed out stay unchanged
    /// during dispatch.
    /// </summary>
    private IReadOnlyList<IDataChangedCallback>  callbackList;
    private interface IComparerWrapper
    {
      bool AreEqual( Object x , Object y );
    }
    /// <summary>
    /// Adapts the typed comparer to object arguments: the same reference, including two nulls,
    /// counts as equal, and a single null counts as unequal before the comparer is called.
    /// </summary>
    private sealed class ComparerWrapper<T> : IComparerWrapper
    {
      private readonly IEqualityComparer< T > comparer;
      public ComparerWrapper( DataValueMapperBase parent )
      {
        comparer = parent.GetComparer< T >( );
      }
      public Boolean AreEqual( Object x , Object y )
      {
        if ( ReferenceEquals( x , y ) )
        {
          return true;
        }
        if ( x == null || y == null )
        {
          return false;
        }
        return comparer.Equals( ( T )x , ( T )y );
      }
    }
    private readonly Dictionary< Type , IComparerWrapper >  comparers = new Dictionary<Type, IComparerWrapper>();
    private readonly HashSet< IDataChangedCallback >    hcallbacks = new HashSet< IDataChangedCallback >( InstanceComparer< IDataChangedCallback >.Instance );
    private void AddCallback( IDataChangedCallback callback )
    {
      lock( hcallbacks )
      {
        if( hcallbacks.Add( callback ) )
        {
          callbackList = null;
        }
      }
    }
    private void RemoveCallback( IDataChangedCallback callback )
    {
      lock( hcallbacks )
      {
        if( hcallbacks.Remove( callback ) )
        {
          callbackList = null;
        }
      }
    }
    private IReadOnlyList<IDataChangedCallback> GetCallbacks( )
    {
      lock ( hcallbacks)
      {
        // The list is rebuilt only after a change to the set, so repeated sends without
        // registration changes share one list.
        callbackList = callbackList ?? hcallbacks.ToList( );
        return callbackList;
      }
    }
    protected abstract bool TryGetValue( DataId dataId , Type type , out Object value );
    /// <summary>
    /// A missing value is replaced by default(type), so an absent int reads as 0 and an absent
    /// reference type reads as null; only valueExist tells these apart from stored values.
    /// </summary>
    public Object     GetUntyped( DataId dataId , Type type , out bool valueExist )
    {
      if ( false == TryGetValue( dataId , type , out var value ) )
      {
        value = DefaultValueResolver.GetDefaultValue( type );
        valueExist = false;
      }
      else
      {
        valueExist = true;
      }
      return value;
    }
    public virtual void RegisterCallback( IDataChangedCallback callback )
    {
      AddCallback( callback );
    }
    /// <summary>
    /// Override to change which values SetUntyped treats as unchanged; it is called once per type,
    /// when that type's wrapper is first created.
    /// </summary>
    protected virtual IEqualityComparer<T> GetComparer< T >( )
    {
      return EqualityComparer< T >.Default;
    }
    private IComparerWrapper ResolveComparer( Type type )
    {
      // Builds ComparerWrapper<type> by reflection, passing this mapper, and caches one wrapper
      // per Type.
      return comparers.GetOrAdd( type , ( ) => ( IComparerWrapper )typeof( ComparerWrapper< > )
                                                       .MakeGenericType( type )
                                                       .GetConstructor( new[] { typeof( DataValueMapperBase ) } )
                                                       .Invoke( new Object[] { this } ) );
    }
    public void SetUntyped( IReadOnlyList<DataValue> values )
    {
      if ( values.IsNullOrEmpty( ) )
      {
        return;
      }
      if( values.Count > 1 )
      {
        // For duplicate ids the last entry wins, so [A=1, A=2] becomes [A=2].
        values = values.GroupBy( x => x.Id , DataIdComparer.Instance )
                       .Select( x => x.Last( ))
                       .ToArray( );
      }
      // Keeps a value if it differs from the current one or if no value exists yet, so writing 0
      // to a missing int id is still kept even though it equals the default 0.
      values = values.Where( x => false == ResolveComparer( x.Type ).AreEqual( x.Value , GetUntyped( x.Id , x.Type , out var e ) ) || e == false )
                     .ToArray( );
      if ( 0 == values.Count )
      {
        return;
      }
      var r = new List<IDataValueDelta>();
      // Deltas are collected before SetValue so the old values are still readable; with no
      // callbacks none are built.
      var targets = GetCallbacks();
      if ( targets.Count > 0 )
      {
        foreach ( var value in values )
        {
          // Reads the current value again to capture it as the delta's old value.
          if ( TryGetValue( value.Id , value.Type , out var e ) == false || false == ResolveComparer( value.Type ).AreEqual( e , value.Value ) )
          {
            r.Add( new DataValueDelta( value.Id , value.Type , e , value.Value ) );
          }
        }
      }
      SetValue( values );

      if ( r.Count > 0 )
      {
        // All deltas go out in one event to the snapshot taken before writing, with an empty
        // string and the Internal source.
        SendEvent( targets , new DataChangeArgument( r , String.Empty , ChangeSourceEnum.Internal ) );
      }
    }
    private void SendEvent( IReadOnlyList<IDataChangedCallback> targets , IDataChangeArgument arguments )
    {
      foreach ( var callback in targets )
      {
        callback.DataChanged( arguments );
      }
    }
    /// <summary>
    /// Sends an already built argument to the current callbacks without touching any values.
    /// </summary>
    public void SendEvent( IDataChangeArgument arguments )
    {
      SendEvent( GetCallbacks( ) , arguments );
    }
    public virtual void UnregisterCallback( IDataChangedCallback callback )
    {
      RemoveCallback( callback );
    }
    public virtual Boolean    IsDisposed => isDisposed;
    protected virtual void   OnDispose( ) { }
    /// <summary>
    /// Sets the flag before calling the OnDispose hook; registered callbacks are left in place.
    /// </summary>
    public void               Dispose( )
    {
      isDisposed = true;
      OnDispose( );
    }

    protected abstract void SetValue( IReadOnlyList<DataValue> values );
    public abstract DataId GetFullDataPath(DataId dataId);
  }
}
