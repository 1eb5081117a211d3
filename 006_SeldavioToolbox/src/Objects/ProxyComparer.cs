/*
 * Compares arbitrary objects by delegating to a comparer picked by the runtime type of the first
 * non-null argument: a comparer registered for that type, or else the default resolver or an
 * exception, as chosen in the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Toolbox.Objects
{
	public sealed class ProxyComparer : IEqualityComparer<object>
	{
		public enum MissingComparerBehaviour
		{
			UseDefault,
			ThrowException,
		}

		private MissingComparerBehaviour missingComparerBehaviour;
		/// <summary>
		/// Keys are exact runtime types, so a comparer registered for a base class or interface is
		/// not used for derived types.
		/// </summary>
		private readonly Dictionary<Type, IEqualityComparer> comparersByType;

		public ProxyComparer(MissingComparerBehaviour missingComparerBehaviour = MissingComparerBehaviour.UseDefault)
		{
			this.missingComparerBehaviour = missingComparerBehaviour;
			this.comparersByType = new Dictionary<Type, IEqualityComparer>();
		}

		public void RegisterComparer<T>(IEqualityComparer<T> comparer)
		{
			// Registering again for the same T replaces the earlier comparer.
			this.comparersByType[typeof(T)] = new UntypedComparer<T>(comparer);
		}

		public new bool Equals(object x, object y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}

			// Both null was handled above, so y is non-null here.
			if (x == null)
			{
				return this.GetComparer(y.GetType()).Equals(x, y);
			}

			return this.GetComparer(x.GetType()).Equals(x, y);
		}

		private IEqualityComparer GetComparer(Type type)
		{
			if (this.comparersByType.TryGetValue(type, out var comparer))
			{
				return comparer;
			}

			if (this.missingComparerBehaviour == MissingComparerBehaviour.ThrowException)
			{
				throw new Exception("Cannot find comparer for type " + type.FullName);
			}

			return DefaultComparerResolver.GetDefaultComparer(type);
		}

		public int GetHashCode(object obj)
		{
			if (obj == null)
			{
				return 0;
			}

			return this.GetComparer(obj.GetType()).GetHashCode(obj);
		}
	}
}
