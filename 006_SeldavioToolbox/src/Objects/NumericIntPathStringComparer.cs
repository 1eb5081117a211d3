/*
 * Orders delimiter-separated paths segment by segment with NumericIntStringComparer, so with "/"
 * as delimiter "a/2" comes before "a/10"; null counts as an empty path.
 */
using System;
using System.Collections.Generic;

namespace Seldavio.Toolbox.Objects
{
	public sealed class NumericIntPathStringComparer : IComparer<string>
	{
		private static readonly IComparer<string> innerComparer = NumericIntStringComparer.Instance;
		private static readonly IComparer<string> stringcomparer = Comparer<string>.Default;
		
		private string delimiter;

		public NumericIntPathStringComparer(string delimiter)
		{
			this.delimiter = delimiter;
		}

		/// <summary>
		/// Explicit implementation: callers must hold the instance as IComparer&lt;string&gt; to
		/// call Compare.
		/// </summary>
		int IComparer<string>.Compare(string x, string y)
		{
			var xparts = (x ?? string.Empty).Split(new string[] { this.delimiter }, StringSplitOptions.None);
			var yparts = (y ?? string.Empty).Split(new string[] { this.delimiter }, StringSplitOptions.None);

			for (int c = 0; c < Math.Min(xparts.Length, yparts.Length); c++)
			{
				int cmp = innerComparer.Compare(xparts[c], yparts[c]);
				if (cmp != 0)
				{
					return cmp;
				}
			}

			// When the common segments tie, whole-string order decides: "a/02" and "a/2" tie
			// numerically, and "a/2" sorts before "a/2/x".
			return stringcomparer.Compare(x, y);
		}
	}
}
