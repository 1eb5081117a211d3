/*
 * Compares ranges by both ends; RangeExtensions uses it to drop duplicate ranges and to track
 * which ranges have been merged.
 */
using System.Collections.Generic;

namespace Seldavio.Toolbox
{
	/// <summary>
	/// Performs equality comparison of <see cref="Range"/> instances.
	/// </summary>
	public sealed class RangeComparer : IEqualityComparer<Range>
	{
		public static readonly RangeComparer Instance = new RangeComparer();

		private RangeComparer() { }

		public bool Equals(Range x, Range y)
		{
			return x.From == y.From && x.To == y.To;
		}

		public int GetHashCode(Range obj)
		{
			// Sum hash: (1,4) and (2,3) both give 5 yet stay unequal.
			return obj.From + obj.To;
		}
	}
}
