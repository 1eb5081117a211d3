/*
 * Compares read-only lists element by element with the given element comparer; the base gets no
 * empty substitute, so a null list equals only null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Toolbox.Objects
{
	public sealed class ArrayComparer<T> : EqualityComparerBase<IReadOnlyList<T>>
	{
		private readonly IEqualityComparer<T> elementComparer;

		public ArrayComparer(IEqualityComparer<T> elementComparer)
			: base(null)
		{
			this.elementComparer = elementComparer;
		}

		protected override bool AreNonNullEqual(IReadOnlyList<T> x, IReadOnlyList<T> y)
		{
			return x.SequenceEqual(y, this.elementComparer);
		}

		protected override int GetNonNullHashCode(IReadOnlyList<T> obj)
		{
			int sum = 0;
			if (obj != null)
			{
				int multiplier = 1;
				foreach (T element in obj)
				{
					// Weighting each element hash by its 1-based position makes order count:
					// hashes 5 and 7 give 5+14=19, reversed 7+10=17.
					sum += this.elementComparer.GetHashCode(element) * multiplier;
					++multiplier;
				}
			}

			return sum;
		}

	}
}
