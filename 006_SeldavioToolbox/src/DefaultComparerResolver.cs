/*
 * Supplies a non-generic IEqualityComparer for a runtime Type by wrapping
 * EqualityComparer<T>.Default in Container<T>. One instance per type is created by reflection and
 * cached in a dictionary guarded by a lock.
 */
using Seldavio.Toolbox.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
namespace Seldavio.Toolbox
{
  public static class DefaultComparerResolver
  {
    private static readonly Dictionary<Type,IEqualityComparer> comparersByType =
                      new Dictionary< Type , IEqualityComparer >();
    public sealed class Container<T> : IEqualityComparer
    {
      private static readonly EqualityComparer< T > comparer = EqualityComparer<T>.Default;
      /// <summary>
      /// x == y compares object references, so boxed values fall through to the typed comparer; a
      /// single null is unequal.
      /// </summary>
      public new bool Equals( Object x , Object y )
      {
        if ( x == y )
        {
          return true;
        }
        if ( ( null == x ) || ( null == y ) )
        {
          return false;
        }
        return comparer.Equals( ( T )x , ( T )y );
      }
      public int GetHashCode( Object obj )
      {
        // Null hashes to 0, matching Equals treating two nulls as equal.
        return null == obj ? 0 : comparer.GetHashCode( ( T )obj );
      }
    }
    public static IEqualityComparer GetDefaultComparer( Type type )
    {
      // The lock covers both lookup and creation because Dictionary is not safe for concurrent
      // writers.
      lock ( comparersByType ) return comparersByType.GetOrAdd( type , ( ) => ( IEqualityComparer )typeof( Container<> ).MakeGenericType( type ).GetConstructor( Type.EmptyTypes ).Invoke( Array.Empty< Object >() ) );
    }
  }
}
