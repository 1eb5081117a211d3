/*
 * Draws a SIL risk matrix inside a Border by giving a GenericRiskGrid a fixed list of cells. Rows
 * are severity and columns are probability. Each severity takes two grid rows: the upper row holds
 * the classification (SIL 1 to SIL 3 or the "other measure" abbreviation) and the lower row holds
 * the matching PL labels. The constructor keeps the translated abbreviation so that SetSil can
 * later look up the cell for a severity and probability pair, highlight it when it holds a
 * classification, and return that cell's text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Risks;

public sealed class SILRiskGrid : Border
{
    private readonly GenericRiskGrid genericRiskGrid;
    private readonly string otherMeasure;

    public static IReadOnlyList<GenericRiskGridContent> GetSILGridCells(
        ITranslator translator,
        out string otherMeasure)
    {
        // The abbreviation is returned through the out parameter because SetSil recognises "other
        // measure" cells by comparing text with it.
        string om = translator.Translate("AÅ¤förkortning av 'annan åtgärd'");
        otherMeasure = om;
        IColorPalette colorPalette = WpfStylist.VisualTheme.ColorPalette;
        ColorPair neutralColor = new(colorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_038), colorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_255));
        List<GenericRiskGridContent> ret =
        [
            new(new(0, 0, 1, 2), translator.Translate("Konsekvenser¤"), neutralColor, true, Border: true),
            new(new(0, 2, 1, 2), translator.Translate("Irreversibel: Dödsfall, förlust av ett öga eller en arm¤"), neutralColor, TextAlignment: TextAlignment.Left, Border: true),
            new(new(0, 4, 1, 2), translator.Translate("Irreversibel: Brutna extremiteter, förlust av fingrar¤"), neutralColor, TextAlignment: TextAlignment.Left, Border: true),
            new(new(0, 6, 1, 2), translator.Translate("Reversibel: Läkarvård nödvändigt¤"), neutralColor, TextAlignment: TextAlignment.Left, Border: true),
            new(new(0, 8, 1, 2), translator.Translate("Reversibel: Första hjälpen nödvändigt¤"), neutralColor, TextAlignment: TextAlignment.Left, Border: true),

            new(new(1, 0, 1, 2), translator.Translate("Allvarlighet (A)¤"), neutralColor, true, TextAlignment.Left, Border: true),

            new(new(2, 0, 13, 1), translator.Translate("Sannolikhet S = E + F + U¤"), neutralColor, true, Border: true)
        ];

        // Columns 2 to 14 are labelled 3 to 15, so probability S is always in column S - 1; for
        // example, S = 3 is column 2.
        for (int col = 3; col < 16; col++)
        {
            ret.Add(new(new(col - 1, 1, 1, 1), $"{col}", neutralColor, Border: true));
        }

        // Severity 1 is labelled at row 8 and severity 4 at row 2, each spanning two rows; row = 8
        // - (severity - 1) * 2.
        for (int row = 0; row < 4; row++)
        {
            ret.Add(new(new(1, 8 - row * 2, 1, 2), $"{row + 1}", neutralColor, Border: true));
        }

        // Swapping foreground and background sets SIL cells apart from the neutral cells.
        ColorPair reverseColors = new(neutralColor.Foreground, neutralColor.Background);
        // For example, (2, 2, 2, 1) covers columns 2 and 3 of severity 4's upper row, which is
        // probability 3 and 4.
        GenericRiskGridCoordinate[] sil1 = [new GenericRiskGridCoordinate(2, 2, 2, 1), new GenericRiskGridCoordinate(7, 4, 3, 1), new GenericRiskGridCoordinate(10, 6, 3, 1), new GenericRiskGridCoordinate(13, 8, 2, 1)];
        ret.AddRange(from coordinate in sil1 select new GenericRiskGridContent(coordinate, "SIL 1", reverseColors));

        GenericRiskGridCoordinate[] sil2 = [new GenericRiskGridCoordinate(4, 2, 3, 1), new GenericRiskGridCoordinate(7, 2, 3, 1), new GenericRiskGridCoordinate(10, 4, 3, 1), new GenericRiskGridCoordinate(13, 6, 2, 1)];
        ret.AddRange(from coordinate in sil2 select new GenericRiskGridContent(coordinate, "SIL 2", reverseColors));

        GenericRiskGridCoordinate[] sil3 = [new GenericRiskGridCoordinate(10, 2, 3, 1), new GenericRiskGridCoordinate(13, 2, 2, 1), new GenericRiskGridCoordinate(13, 4, 2, 1)];
        ret.AddRange(from coordinate in sil3 select new GenericRiskGridContent(coordinate, "SIL 3", reverseColors));

        ColorPair grayColor = new(colorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_038), colorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_191));
        GenericRiskGridCoordinate[] annan = [new GenericRiskGridCoordinate(4, 4, 3, 1), new GenericRiskGridCoordinate(7, 6, 3, 1), new GenericRiskGridCoordinate(10, 8, 3, 1)];
        ret.AddRange(from coordinate in annan select new GenericRiskGridContent(coordinate, om, grayColor));

        // PL cells share a classification cell's columns one row lower, on the odd row of the same
        // severity.
        GenericRiskGridCoordinate[] plrA = [new GenericRiskGridCoordinate(4, 5, 3, 1), new GenericRiskGridCoordinate(7, 7, 3, 1), new GenericRiskGridCoordinate(10, 9, 3, 1)];
        ret.AddRange(from coordinate in plrA select new GenericRiskGridContent(coordinate, "PL, a", neutralColor));

        GenericRiskGridCoordinate[] plrB = [new GenericRiskGridCoordinate(2, 3, 1, 1), new GenericRiskGridCoordinate(7, 5, 1, 1), new GenericRiskGridCoordinate(10, 7, 1, 1), new GenericRiskGridCoordinate(13, 9, 1, 1)];
        ret.AddRange(from coordinate in plrB select new GenericRiskGridContent(coordinate, "PL, b", neutralColor));

        GenericRiskGridCoordinate[] plrC = [new GenericRiskGridCoordinate(3, 3, 1, 1), new GenericRiskGridCoordinate(8, 5, 2, 1), new GenericRiskGridCoordinate(11, 7, 2, 1), new GenericRiskGridCoordinate(14, 9, 1, 1)];
        ret.AddRange(from coordinate in plrC select new GenericRiskGridContent(coordinate, "PL, c", neutralColor));

        GenericRiskGridCoordinate[] plrD = [new GenericRiskGridCoordinate(4, 3, 3, 1), new GenericRiskGridCoordinate(7, 3, 3, 1), new GenericRiskGridCoordinate(10, 5, 3, 1), new GenericRiskGridCoordinate(13, 7, 2, 1)];
        ret.AddRange(from coordinate in plrD select new GenericRiskGridContent(coordinate, "PL, d", neutralColor));

        GenericRiskGridCoordinate[] plrE = [new GenericRiskGridCoordinate(10, 3, 3, 1), new GenericRiskGridCoordinate(13, 3, 2, 1), new GenericRiskGridCoordinate(13, 5, 2, 1)];
        ret.AddRange(from coordinate in plrE select new GenericRiskGridContent(coordinate, "PL, e", neutralColor));

        // Covers columns 2 to 6 and rows 6 to 9, which is severities 2 and 1 at probability 3 to
        // 7.
        ret.Add(new(new GenericRiskGridCoordinate(2, 6, 5, 4), translator.Translate("Ingen SIL (eller PL) krävs¤"), neutralColor, Border: false));

        List<string> legend =
        [
            otherMeasure + " = " + translator.Translate("Annan åtgärd¤")
        ];
        // The legend spans all 15 columns in row 10, below the severity rows, with a transparent
        // background.
        ret.Add(new(new(0, 10, 15, 1), string.Join(Environment.NewLine, legend), new(Colors.Transparent, neutralColor.Foreground), TextAlignment: TextAlignment.Left, Border: false));

        // These cells fill gaps with no classification. Their empty text never matches in SetSil,
        // so picking them yields an empty result.
        GenericRiskGridCoordinate[] emptyCoordinates =
        [
            new GenericRiskGridCoordinate(2, 4, 2, 2),
            new GenericRiskGridCoordinate(7, 8, 3, 2)
        ];
        ret.AddRange(from coordinate in emptyCoordinates select new GenericRiskGridContent(coordinate, string.Empty, neutralColor, Border: false));

        return ret;
    }

    public SILRiskGrid(IUITranslator translator)
    {
        genericRiskGrid = new GenericRiskGrid();
        Child = genericRiskGrid;

        genericRiskGrid.SetContent(GetSILGridCells(translator, out otherMeasure));
    }

    /// <summary>
    /// k is the severity (1 to 4) and s is the probability (3 to 15), mapped to the upper
    /// classification row with the same formulas as the labels. For example, k = 2 and s = 11 give
    /// row 6 and column 10, which is the "SIL 1" cell (10, 6, 3, 1); it is highlighted and sil
    /// becomes "SIL 1". A null input, a position with no cell, or a cell holding PL or other text
    /// leaves sil empty and highlights nothing.
    /// </summary>
    public void SetSil(int? k, int? s, out string sil)
    {
        if (k != null && s != null)
        {
            var row = 8 - (k.Value - 1) * 2;
            var col = s.Value - 1;

            if (genericRiskGrid.TryGetContentAt(col, row, out var content))
            {
                if (content.Text.StartsWith("SIL") || content.Text == otherMeasure)
                {
                    genericRiskGrid.Highlight(content.Coordinate.ToSingleElementArray());
                    sil = content.Text;
                    return;
                }
            }
        }

        sil = string.Empty;
    }
}
