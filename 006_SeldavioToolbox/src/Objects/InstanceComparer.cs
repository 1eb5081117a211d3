/*
 * Compares by object identity only, through one shared instance: two values are equal just when
 * they are the same reference.
 */
using System.Collections.Generic;

namespace Seldavio.Toolbox.Objects
{
	public sealed class InstanceComparer<T> : IEqualityComparer<T>
	{
		public static readonly IEqualityComparer<T> Instance = new InstanceComparer<T>();

		private InstanceComparer()
		{
		}

		public bool Equals(T x, T y)
		{
			return ReferenceEquals(x, y);
		}

		public int GetHashCode(T obj)
		{
			return (object)obj != null ? obj.GetHashCode() : 0;
		}
	}
}
