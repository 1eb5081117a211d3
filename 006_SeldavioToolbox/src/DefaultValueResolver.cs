/*
 * Returns default(T) for a Type known only at run time. It does this by building Resolver<T>
 * through reflection and caching the result per type. Value types give a boxed zero value, and
 * reference types give null.
 */
using System;
using System.Collections.Concurrent;
namespace Seldavio.Toolbox
{
  public static class DefaultValueResolver
  {
    private interface IResolver
    {
      Object GetDefaultValue( );
    }
    private sealed class Resolver<T> : IResolver
    {
      public Object GetDefaultValue( )
      {
        return default( T );
      }
    }
    private static readonly ConcurrentDictionary< Type , Object > defaultValues = new ConcurrentDictionary< Type , Object >( );
    public static Object GetDefaultValue( Type type )
    {
      // The cached object itself is returned, so every call for a value type hands back the same
      // boxed instance.
      return defaultValues.GetOrAdd( type , t => ( ( IResolver )typeof( Resolver< > ).MakeGenericType( t ).GetConstructor( Type.EmptyTypes )
                                                      .Invoke( Array.Empty< Object >( )) ).GetDefaultValue( ) );
    }
  }
}
