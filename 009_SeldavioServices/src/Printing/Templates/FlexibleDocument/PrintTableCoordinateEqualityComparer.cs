/*
 * Matches table coordinates when both column and row are equal. It is used through the static
 * Instance, because the constructor is private.
 */
using Seldavio.Toolbox.Objects;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument
{
    public sealed class PrintTableCoordinateComparer : EqualityComparerBase<IPrintTableCoordinate>
    {
        private PrintTableCoordinateComparer() : base(null)
        { }

        public static PrintTableCoordinateComparer Instance = new PrintTableCoordinateComparer();

        protected override bool AreNonNullEqual(IPrintTableCoordinate x, IPrintTableCoordinate y)
        {
            return
                x.Column == y.Column &&
                x.Row == y.Row;
        }

        protected override int GetNonNullHashCode(IPrintTableCoordinate obj)
        {
            // Row times 1000 plus column, so row 2, column 5 gives 2005. Column 1000 at row 0 also
            // gives 1000, the same as row 1, column 0, and the equality check still separates
            // them.
            return obj.Column + (obj.Row * 1000);
        }
    }
}
