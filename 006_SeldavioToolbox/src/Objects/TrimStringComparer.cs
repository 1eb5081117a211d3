/*
 * String equality that ignores leading and trailing whitespace, offered as four shared instances
 * over the standard StringComparer rules; " abc " equals "abc" under Ordinal.
 */
using System;
using System.Collections.Generic;

namespace Seldavio.Toolbox.Objects
{
	public sealed class TrimStringComparer : EqualityComparerBase<string>
	{
		public static readonly TrimStringComparer Ordinal = new TrimStringComparer(StringComparer.Ordinal);
		public static readonly TrimStringComparer OrdinalIgnoreCase = new TrimStringComparer(StringComparer.OrdinalIgnoreCase);
		public static readonly TrimStringComparer InvariantCulture = new TrimStringComparer(StringComparer.InvariantCulture);
		public static readonly TrimStringComparer InvariantCultureIgnoreCase = new TrimStringComparer(StringComparer.InvariantCultureIgnoreCase);

		private readonly IEqualityComparer<string> innerComparer;

		/// <summary>
		/// The base gets no substitute, so null equals only null, and a whitespace-only string does
		/// not equal null.
		/// </summary>
		private TrimStringComparer(IEqualityComparer<string> innerComparer)
			: base(empty: null)
		{
			this.innerComparer = innerComparer; 
		}

		protected override bool AreNonNullEqual(string x, string y)
		{
			return this.innerComparer.Equals((x ?? string.Empty).Trim(), (y ?? string.Empty).Trim());
		}

		/// <summary>
		/// Hashes the trimmed text so that values equal after trimming hash alike.
		/// </summary>
		protected override int GetNonNullHashCode(string obj)
		{
			return this.innerComparer.GetHashCode((obj ?? string.Empty).Trim());
		}
	}
}
