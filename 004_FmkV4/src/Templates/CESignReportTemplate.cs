/*
 * Lays out a CE sign as a single detail band. The page, theme and titles are set up first, and
 * that setup yields the print width every later control is sized to. The subtitle, the logo and a
 * two-column caption/value table are then stacked top to bottom with 10-unit gaps.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Seldavio.Services.Printing.Templates.CE;

namespace Seldavio.Printing.DevExpressPdf.Templates;

/// <summary>
/// Förslag till CE-skylt: titel och sidhuvud, undertitel, ev. logotyp och en tabell med
/// rubrik och värde för varje uppgift (tillverkare, maskintyp, maskinnr, tillverkningsår...).
/// </summary>
public sealed class CESignReportTemplate : XtraReport
{
    /// <summary>
    /// Share of the print width given to the caption column; the value column gets the rest, so a
    /// print width of 600 gives cells 210 and 390 wide.
    /// </summary>
    private const float CAPTION_WIDTH = 0.35F;

    public CESignReportTemplate(PrintCESignModel model)
    {
        var theme = new DevExpressTheme(model.Settings?.FontScale ?? 1);
        DevExpressReportUtils.SetupPage(this, model.Settings.PageSetup, theme, out var printWidth);
        var imageLookup = new ImageLookup(model.ImageData);
        DevExpressReportUtils.SetupTitles(this, printWidth, model, imageLookup, theme, model.Settings.ImageColorType);

        var subTitle = new XRLabel { Text = model.SubTitle, Multiline = true, WidthF = printWidth };
        subTitle.SetStyle(theme.Paragraph);

        var logo = model.LogoImage.GetPictureBox(imageLookup, model.Settings.ImageColorType);
        // Positions are absolute within the band, so each control starts 10 below the bottom of
        // the one above it.
        logo.TopF = subTitle.HeightF + 10;

        var table = new XRTable
        {
            WidthF = printWidth,
            TopF = logo.TopF + logo.HeightF + 10,
            Borders = BorderSide.All,
            BorderColor = theme.TableBorderColor,
            BorderWidth = theme.TableBorderWidth,
        };
        foreach (var value in model.Values)
        {
            var row = new XRTableRow();
            row.Cells.Add(GetCell(value.Caption, printWidth * CAPTION_WIDTH, theme.TableRowCaption));
            row.Cells.Add(GetCell(value.Value, printWidth * (1 - CAPTION_WIDTH), theme.TableCellText));
            table.Rows.Add(row);
        }

        var detail = new DetailBand();
        detail.Controls.AddRange([subTitle, logo, table]);
        Bands.Add(detail);
    }

    private static XRTableCell GetCell(string text, float width, DevExpressStyle style)
    {
        // A null caption or value prints as an empty cell.
        var cell = new XRTableCell { WidthF = width, Text = text ?? string.Empty, Multiline = true };
        cell.SetStyle(style);
        return cell;
    }
}
