/*
 * Describes one labeled cell of a print header or footer grid, and compacts a set of such cells so
 * that no empty rows or columns remain. Compacting removes gaps in Row first and then gaps in Col.
 * Each pass rebuilds the list from record copies and recurses until a pass finds nothing to
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;

// ReSharper disable StringLiteralTypo

namespace Seldavio.Services.Printing.Common;

public sealed record PrintPageHeaderFooterContent
{
    public PrintPageHeaderFooterContent(string Label, string Text, int Row, int Col, int ColSpan, float RelativeWidth) {
        this.Label = Label;
        this.Text = Text;
        this.Row = Row;
        this.Col = Col;
        this.ColSpan = ColSpan;
        this.RelativeWidth = RelativeWidth;
    }

    public string Label { get; init; }

    public string Text { get; init; }

    /// <summary>
    /// Row and Col are zero-based grid positions; a cell covers the columns from Col through Col
    /// plus ColSpan minus one.
    /// </summary>
    public int Row { get; init; }

    public int Col { get; init; }

    public int ColSpan { get; init; }

    /// <summary>
    /// Relative width of the content
    /// </summary>
    public float RelativeWidth { get; init; }
}

public static class PrintPageHeaderFooterContentExtensions
{
    /// <summary>
    /// Null or empty input returns an empty list, which also keeps Max in the recursion from
    /// running on an empty sequence.
    /// </summary>
    public static IReadOnlyList<PrintPageHeaderFooterContent> Compact(this IEnumerable<PrintPageHeaderFooterContent> items) {
        var list = CollectionUtil.EnsureList(items);
        if(CollectionUtil.IsNullOrEmpty(items))
            return EmptyList<PrintPageHeaderFooterContent>.Value;

        // Lets iterate
        return CompactRecursive(list, 0);
    }

    private static IReadOnlyList<PrintPageHeaderFooterContent> CompactRecursive(IReadOnlyList<PrintPageHeaderFooterContent> source, int stack) {
        // Each level of recursion follows a pass that changed positions; going past 100 levels
        // throws an exception.
        if(stack > 100)
            throw new Exception("Eternal loop?");
        
        // Vertical compacting
        var rows = source.Select(x => x.Row).ToHashSet();
        var maxRow = rows.Max() + 1;

        // Search for possible skipped rows
        var missingRows = new List<int>(maxRow);
        for(var i = 0; i < maxRow; i++) {
            if(!rows.Contains(i))
                missingRows.Add(i);
        }
        
        // Handle possible skipped rows
        if(missingRows.Count > 0) {
            foreach(var missingRow in missingRows) {
                var newSource = new List<PrintPageHeaderFooterContent>();
                foreach(var content in source) {
                    if(content.Row < missingRow)
                        newSource.Add(content);
                    else
                        newSource.Add(content with { Row = content.Row - 1 });
                }
                source = newSource;
            }
            return CompactRecursive(source, stack + 1);
        }
        
        // Horizontal compacting 
        var cols = source.Select(x => x.Col).ToHashSet();
        // A column counts as used when a cell starts in it or spans across it, so a column covered
        // only by a wide cell is not a gap.
        var interimPositions = source.SelectMany(x => Enumerable.Range(x.Col, x.ColSpan)).ToHashSet();
        var maxCol = source.Max(x => x.Col + x.ColSpan);
        
        // Search for possible skipped columns
        var missingCols = new List<int>(maxCol);
        for(var i = 0; i < maxCol; i++) {
            if(!cols.Contains(i) && !interimPositions.Contains(i))
                missingCols.Add(i);
        }
        
        // Handle possible skipped columns
        if(missingCols.Count > 0) {
            // Gaps are removed from the highest index down, so shifting the cells to the right of
            // one gap leaves the index of every lower gap unchanged. Example: cells at Col 0 and
            // Col 2, each spanning 1, give a missing column of 1. The first cell stays, and the
            // second shifts to Col 1.
            foreach(var missingCol in missingCols.OrderByDescending(x => x)) {
                var newSource = new List<PrintPageHeaderFooterContent>();
                foreach(var content in source) {
                    if(content.Col + content.ColSpan - 1 < missingCol)
                    {
                        // Comes before missing column
                        newSource.Add(content);
                    }
                    else if(content.Col < missingCol)
                    {
                        // Contains missing column, lets reduce ColSpan
                        newSource.Add(content with { ColSpan = content.ColSpan - 1 });
                    }
                    else
                    {
                        // Lets shift the element to left
                        newSource.Add(content with { Col = content.Col - 1 });
                    }
                }
                source = newSource;
            }
            return CompactRecursive(source, stack + 1);
        }

        return source;
    }
}
