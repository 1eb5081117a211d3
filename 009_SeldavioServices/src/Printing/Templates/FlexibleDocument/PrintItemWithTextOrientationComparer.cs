/*
 * Treats two text-orientation items as equal when both their vertical and horizontal alignments
 * match, and ignores every other member. It is reached through the single Instance, because the
 * constructor is private.
 */
using Seldavio.Toolbox.Objects;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument
{
    public sealed class PrintItemWithTextOrientationComparer : EqualityComparerBase<IPrintItemWithTextOrientation>
    {
        public static readonly PrintItemWithTextOrientationComparer Instance = new PrintItemWithTextOrientationComparer();

        private PrintItemWithTextOrientationComparer() : base(null)
        {
        }

        protected override bool AreNonNullEqual(IPrintItemWithTextOrientation x, IPrintItemWithTextOrientation y)
        {
            return
                x.TextVerticalAlignment == y.TextVerticalAlignment &&
                x.TextHorizontalAlignment == y.TextHorizontalAlignment;
        }

        protected override int GetNonNullHashCode(IPrintItemWithTextOrientation obj)
        {
            // Equal items get equal sums. Different pairs can still collide: values 1 and 2 sum to
            // 3, as do 2 and 1, and the equality check then tells them apart.
            return ((int)obj.TextVerticalAlignment) + ((int)obj.TextHorizontalAlignment);
        }
    }
}
