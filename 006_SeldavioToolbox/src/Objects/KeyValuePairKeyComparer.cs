/*
 * Treats key/value pairs as equal when their keys match under the supplied key comparer, whatever
 * their values, and hashes only the key so that pairs judged equal also hash alike.
 */
using System.Collections.Generic;

namespace Seldavio.Toolbox.Objects
{
	public sealed class KeyValuePairKeyComparer<TKey, TValue> : IEqualityComparer<KeyValuePair<TKey, TValue>>
	{
		private readonly IEqualityComparer<TKey> keyComparer;

		public KeyValuePairKeyComparer(IEqualityComparer<TKey> keyComparer)
		{
			this.keyComparer = keyComparer;
		}

		public bool Equals(KeyValuePair<TKey, TValue> x, KeyValuePair<TKey, TValue> y)
		{
			return this.keyComparer.Equals(x.Key, y.Key);
		}

		public int GetHashCode(KeyValuePair<TKey, TValue> obj)
		{
			return this.keyComparer.GetHashCode(obj.Key);
		}
	}
}
