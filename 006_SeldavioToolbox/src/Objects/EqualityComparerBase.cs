/*
 * Gives derived equality comparers one null policy: Equals and GetHashCode replace a null argument
 * with the substitute passed to the constructor, and only non-null values reach AreNonNullEqual
 * and GetNonNullHashCode. With a substitute, null equals it and hashes like it; without one, null
 * equals only null and hashes to 0.
 */
using System.Collections.Generic;

namespace Seldavio.Toolbox.Objects
{
	public abstract class EqualityComparerBase<T> : IEqualityComparer<T>
		where T : class
	{
		private T ee;

		protected EqualityComparerBase(T empty = null)
		{
			this.ee = empty;
		}

		public bool Equals(T x, T y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}
			if (ReferenceEquals(x, null))
			{
				x = ee;
			}
			if (ReferenceEquals(y, null))
			{
				y = ee;
			}
			if (ReferenceEquals(x, y))
			{
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
			{
				// Since x equals to y if they are same and x cannot equal null
				return false;
			}
		
			return this.AreNonNullEqual(x, y);
		}

		protected abstract bool AreNonNullEqual(T x, T y);

		public int GetHashCode(T obj)
		{
			if (obj == null)
			{
				obj = ee;
			}

			return obj == null ? 0 : this.GetNonNullHashCode(obj);
		}

		protected abstract int GetNonNullHashCode(T obj);
	}
}
