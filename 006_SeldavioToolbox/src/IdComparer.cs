/*
 * Value equality for compound IDs: two instances are equal when ProviderId and ItemId both match,
 * and CompoundIdBase routes its Equals, hash and operators through Instance.
 */
using System.Collections.Generic;

namespace Seldavio.Toolbox
{
	public sealed class IdComparer<T> : IEqualityComparer<T>
		where T : CompoundIdBase
	{
		public static readonly IEqualityComparer<T> Instance = new IdComparer<T>();

		private IdComparer() { }

		public bool Equals(T x, T y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}

			if (x is null || y is null)
			{
				return false;
			}

			return x.ProviderId == y.ProviderId && x.ItemId == y.ItemId;
		}

		public int GetHashCode(T obj)
		{
			unchecked
			{
				// Null parts hash like empty strings, so hashing never throws.
				return obj is null ? 0 : (obj.ProviderId ?? string.Empty).GetHashCode() ^ (obj.ItemId ?? string.Empty).GetHashCode();
			}
		}
	}
}
