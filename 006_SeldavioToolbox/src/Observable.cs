/*
 * Keeps an ordered list of unique elements behind a lock and reports each change through
 * collection and Count change events. Elements are stored in a dictionary keyed by the element
 * itself, each holding a mutable position, so membership is a hash lookup while position lookups
 * scan the values. Insert and Remove renumber positions so they stay 0 to Count-1 without gaps.
 * Events go out through the dispatcher after the change, with the lock released for the duration
 * of the call. Subclasses supply New and may override Add, Clear, Remove and IsReadOnly.
 */
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Threads;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
namespace Seldavio.Toolbox
{
  public abstract class ObservableCollectionBase< T > : IObservableCollection< T >
  {
    private readonly Object       lockObject = new Object( );
    private readonly IEqualityComparer< T >   comparer;
    /// <summary>
    /// Key is the element and the container carries its position, so no element can be stored
    /// twice.
    /// </summary>
    private readonly Dictionary< T, ElementContainer >  elements;
    private readonly IDispatcher            dispatcher;
    public abstract   T             New( );
    public event NotifyCollectionChangedEventHandler CollectionChanged;
    public event PropertyChangedEventHandler PropertyChanged;
    public ObservableCollectionBase( IDispatcher dispatcher ,
                                     IEqualityComparer< T > comparer )
      : this( dispatcher , comparer , EmptyList< T >.Value )
    {
    }
    public ObservableCollectionBase( IDispatcher dispatcher ,
                                     IEqualityComparer< T > comparer ,
                                     IReadOnlyList< T > initialState )
    {
      this.comparer = comparer ?? EqualityComparer< T >.Default;
      elements = new Dictionary< T , ElementContainer >( this.comparer );
      {
        // c grows only when an element is kept, so duplicates leave no gap: [a,b,a,c] gives a=0,
        // b=1, c=2.
        var c = 0;
        foreach ( var i in initialState )
        {
          if ( elements.ContainsKey( i ) == false )
          {
            elements.Add( i , new ElementContainer( i ) { Index = c++ } );
          }
        }
      }
      this.dispatcher = dispatcher;
    }
    public T     this [ int index ]
    {
      get
      {
        lock ( lockObject )
        {
          // A negative index passes this check, finds no match and falls through to the throw.
          if ( elements.Count > index )
          {
            var r = elements.Values.Where( x => x.Index == index ).Take( 1 ).ToArray( );
            if ( 0 != r.Length )
            {
              return r[ 0 ].Value;
            }
          }
          throw new IndexOutOfRangeException( "No element with index " + index.ToString( ) );
        }
      }
      set
      {
        lock ( lockObject )
        {
          // Setting an element to the index it already holds matches neither branch, so nothing
          // changes and no event is sent.
          if ( elements.TryGetValue( value , out var v ) )
          {
            if ( v.Index != index )
            {
              throw new Exception( "The collection already contains this element" );
            }
          }
          else
          {
            if ( elements.Count > index )
            {
              var r = elements.Values.Where( x => x.Index == index ).Take( 1 ).ToArray( );
              if ( 0 != r.Length )
              {
                var old = r[ 0 ].Value;
                // The old key must go before the new one is added, because the dictionary is keyed
                // by the element itself.
                elements.Remove( r[ 0 ].Value );
                elements.Add( value , new ElementContainer( value ) { Index = index } );
                // countChanged is false because a replace leaves Count the same.
                SendEvents( new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Replace ,
                                                                           value , old ) , false );
                return;
              }
              throw new IndexOutOfRangeException( );
            }
            throw new IndexOutOfRangeException( );
          }
        }
      }
    }
    protected void SendEvents( NotifyCollectionChangedEventArgs args , bool countChanged )
    {
      if ( ( null != CollectionChanged ) || ( null != PropertyChanged ) )
      {
        // Låset släpps medan händelserna skickas: en hanterare på dispatcherns tråd som läser samlingen väntar annars på låset, medan denna tråd väntar på dispatchern
        var held = 0;
        // Counts every nested hold this thread has (RemoveAt holds the lock, then the indexer and
        // Remove take it again) and releases each one, so the dispatcher call runs with the lock
        // fully free.
        for ( ; Monitor.IsEntered( lockObject ) ; ++held )
        {
          Monitor.Exit( lockObject );
        }
        try
        {
          dispatcher.Invoke( ( ) => 
          {
            CollectionChanged?.Invoke( this , args );
            if ( countChanged )
            {
              PropertyChanged?.Invoke( this , new PropertyChangedEventArgs( nameof( Count ) ) );
            }
          } );
        }
        finally
        {
          // Takes the lock back as many times as it was released, so callers still up the stack
          // find it held as before.
          for ( ; held > 0 ; --held )
          {
            Monitor.Enter( lockObject );
          }
        }
      }
    }
    public int Count
    {
      get
      {
        lock ( lockObject )
        {
          return elements.Count;
        }
      }
    }
    public virtual bool IsReadOnly => false;
    public virtual void Add( T item )
    {
      lock ( lockObject )
      {
        if ( elements.ContainsKey( item ) )
        {
          throw new Exception( "The collection already contains this element" );
        }
        // Count before the add is the next free position, so a new item goes last.
        elements.Add( item , new ElementContainer( item ) { Index = elements.Count } );
        SendEvents( new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Add , item ) , true );
      }
    }
    public virtual void Clear( )
    {
      lock ( lockObject )
      {
        elements.Clear( );

        SendEvents( new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) , true );
      }
    }
    public bool Contains( T item )
    {
      lock ( lockObject )
      {
        return elements.ContainsKey( item );
      }
    }
    public void CopyTo( T[ ] array , int arrayIndex )
    {
      lock ( lockObject )
      {
        elements.Values.OrderBy( x => x.Index ).Select( x => x.Value ).ToArray( ).CopyTo( array , arrayIndex );
      }
    }
    protected IEnumerator< T > CreateEnumerator( )
    {
      return elements.Values.OrderBy( x => x.Index ).Select( x => x.Value ).GetEnumerator( );
    }
    public IEnumerator< T > GetEnumerator( )
    {
      return CreateEnumerator( );
    }
    public int IndexOf( T item )
    {
      lock ( lockObject )
      {
        return elements.TryGetValue( item , out var e ) ? e.Index : -1;
      }
    }
    public void Insert( int index , T item )
    {
      lock ( lockObject )
      {
        if ( elements.ContainsKey( item ) )
        {
          throw new Exception( "The collection already contains this element" );
        }
        if ( index < 0 )
        {
          throw new Exception( "Invalid index " + index.ToString( ) );
        }
        // An index past the end is clamped: inserting into three items at 10 puts the item at 3.
        index = Math.Min( index , elements.Count );
        {
          // Items at or after the target move up one: inserting x at 1 into [a,b,c] gives b=2,
          // c=3, x=1.
          foreach ( var i in elements.Where( x => x.Value.Index >= index ).ToArray( ) )
          {
            ++i.Value.Index;
          }
        }
        elements.Add( item , new ElementContainer( item ) { Index = index } );

        SendEvents( new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Add , item , index ) , true );
      }
    }
    public virtual bool Remove( T item )
    {
      lock ( lockObject )
      {
        if ( elements.TryGetValue( item , out var r ) )
        {
          elements.Remove( item );
          {
            var i = 0;
            // Renumbers by current order to close the gap: removing b from [a,b,c] leaves a=0,
            // c=1.
            foreach ( var e in elements.Values.OrderBy( x => x.Index ).ToArray( ) )
            {
              e.Index = i++;
            }
          }
          SendEvents( new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Remove , item ) , true );

          return true;
        }
        return false;
      }
    }
    public void RemoveAt( int index )
    {
      lock ( lockObject )
      {
        // Reads through the indexer, so a missing index throws IndexOutOfRangeException before
        // anything is removed.
        Remove( this[ index ] );
      }
    }
    public void MoveToIndex( T item , int index )
    {
      lock ( lockObject )
      {
        // An item not in the collection is not inserted. A move sends a Remove event and then an
        // Add event.
        if ( Remove( item ) )
        {
          Insert( index , item );
        }
      }
    }
    IEnumerator IEnumerable.GetEnumerator( )
    {
      return CreateEnumerator( );
    }
    /// <summary>
    /// Index is a settable property so Insert and Remove can renumber containers in place without
    /// touching the dictionary keys.
    /// </summary>
    private sealed record ElementContainer( T Value ) 
    {
      public int Index { get; set; }
    }

  }
}
