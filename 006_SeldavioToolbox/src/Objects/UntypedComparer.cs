/*
 * Adapts a typed comparer to the non-generic IEqualityComparer by casting each argument to T, so
 * an argument of another type makes the cast throw.
 */
using System.Collections;
using System.Collections.Generic;

namespace Seldavio.Toolbox.Objects
{
	public sealed class UntypedComparer<T> : IEqualityComparer
	{
		private readonly IEqualityComparer<T> innerComparer;

		public UntypedComparer(IEqualityComparer<T> innerComparer)
		{
			this.innerComparer = innerComparer;
		}

		public new bool Equals(object x, object y)
		{
			return this.innerComparer.Equals((T)x, (T)y);
		}

		public int GetHashCode(object obj)
		{
			return this.innerComparer.GetHashCode((T)obj);
		}
	}
}
