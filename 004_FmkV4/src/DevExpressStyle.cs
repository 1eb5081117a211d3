/*
 * Immutable record that bundles the font, colors and default padding of one text style.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using System.Drawing;

namespace Seldavio.Printing.DevExpressPdf
{
    public sealed record DevExpressStyle(DXFont Font, Color ForegroundColor, Color BackgroundColor, PaddingInfo DefaultPadding);
}
