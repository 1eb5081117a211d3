/*
 * Base for mappers that serve a subset of data ids through object-typed Get and Set. By default it
 * compares values with the cached per-type comparer from DefaultComparerResolver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace Seldavio.Toolbox
{
  public abstract class DataValueMapperSubsetBase : IDataValueMapperSubset
  {
    public abstract IReadOnlyList<DataId> HandledData { get; }
    public abstract Object Get( DataId dataId , Type type );
    public abstract DataId GetFullPropertyPath( DataId dataId );
    public abstract void Set( DataId dataId , Type type , Object value );
    public virtual IEqualityComparer GetComparer( Type type )
    {
      return DefaultComparerResolver.GetDefaultComparer( type );
    }
  }
}
