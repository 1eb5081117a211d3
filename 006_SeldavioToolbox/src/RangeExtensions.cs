using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Toolbox
{
	public static class RangeExtensions
	{
		/// <summary>
		/// Sorts a series of <see cref="Range"/>s and removes subsets and overlap.
		/// </summary>
		/// <param name="ranges">
		/// Sequence of ranges.
		/// </param>
		public static IReadOnlyList<Range> OrderAndRemoveOverlap(this IEnumerable<Range> ranges)
		{
			if (ranges == null)
			{
				// Null yields an empty list. Fewer than two distinct ranges come back sorted
				// without merging.
				return EmptyList<Range>.Value;
			}

			var result =
				ranges
					.Distinct(RangeComparer.Instance)
					.OrderBy(x => x.From)
					.ToArray();

			if (result.Length < 2)
			{
				return result;
			}

			HashSet<Range> used = new HashSet<Range>(RangeComparer.Instance);
			var returnRanges = new List<Range>();

			int index = 0;
			foreach (var item in result)
			{
				if (!used.Contains(item))
				{
					// Follow the whole chain of overlapping ranges (ordered by From), not only those overlapping item
					var endRange = item.To;
					// Follows the chain, so [1,5], [4,8], [7,10] give [1,10]. Touching ranges also
					// merge, since only From > endRange stops the chain.
					foreach (var next in result.Skip(index + 1))
					{
						if (next.From > endRange)
						{
							break;
						}

						endRange = Math.Max(endRange, next.To);
					}

					returnRanges.Add(new Range(item.From, endRange));
					// Marks every range ending inside the merged span, so later items of the chain
					// are not emitted again.
					used.AddRange(result.Where(x => x.To <= endRange));
				}

				index++;
			}

			return returnRanges;
		}
	}
}
