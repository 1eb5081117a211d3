using System;
using Seldavio.Toolbox.Exceptions;

namespace Seldavio.Toolbox
{
	/// <summary>
	/// Represents a range from <see cref="From"/> to <see cref="To"/> where both ends are inclusive i.e.: (1,2) equals &gt;=1 and &lt;= 2.
	/// </summary>
	public readonly struct Range
	{
		public Range(int from, int to)
		{
			// Both ends are inclusive and non-negative, so (3,3) holds only 3. default(Range)
			// skips these checks but still gives (0,0).
			Assert.IsTrue(from >= 0, "from must be equal to or greater than zero");
			Assert.IsTrue(to >= 0, "to must be equal to or greater than zero");
			Assert.IsTrue(to >= @from, "to must be greater or equal to from");

			this.From = from;
			this.To = to;
		}

		/// <summary>
		/// Gets the start of the range, inclusive.
		/// </summary>
		public int From { get; }

		/// <summary>
		/// Gets the end of the range, inclusive.
		/// </summary>
		public int To { get; }
	}
}
