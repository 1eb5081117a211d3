/*
 * Orders trimmed strings that share a non-digit prefix followed by an int by that number; other
 * pairs fall back to ordinary string order, with null treated as empty.
 */
using System;
using System.Collections.Generic;

namespace Seldavio.Toolbox.Objects
{
	public sealed class NumericIntStringComparer : IComparer<string>
	{
		public static readonly NumericIntStringComparer Instance = new NumericIntStringComparer();

		private static readonly IComparer<int> intcomparer = Comparer<int>.Default;
		private static readonly IComparer<string> stringcomparer = Comparer<string>.Default;

		private NumericIntStringComparer()
		{
		}

		public int Compare(string x, string y)
		{
			x = (x ?? string.Empty).Trim();
			y = (y ?? string.Empty).Trim();

			if (x == y)
			{
				return 0;
			}

			int prefixLength;
			// "item9" vs "item10" gives prefix length 4 and compares 9 with 10, so negative; a
			// suffix such as "9a", or a number beyond int range, fails parsing and uses string
			// order.
			if (NonNumericPrefixEquals(x, y, out prefixLength) && int.TryParse(x.Substring(prefixLength), out var xint) && int.TryParse(y.Substring(prefixLength), out var yint))
			{
				return intcomparer.Compare(xint, yint);
			}

			return stringcomparer.Compare(x, y);
		}

		/// <summary>
		/// True only when both strings reach a digit at the same index after an identical non-digit
		/// run of length prefixLength; otherwise, including running off the shorter string, false.
		/// </summary>
		private static bool NonNumericPrefixEquals(string x, string y, out int prefixLength) 
		{
			prefixLength = 0;
			for (int c = 0; c < Math.Min(x.Length, y.Length); ++c)
			{
				if (char.IsDigit(x[c]))
				{
					return char.IsDigit(y[c]);
				}
				else if (char.IsDigit(y[c]))
				{
					return false;
				}
				else if (x[c] == y[c])
				{
					prefixLength++;
				}
				else
				{
					return false;
				}
			}

			return false;
		}
	}
}
