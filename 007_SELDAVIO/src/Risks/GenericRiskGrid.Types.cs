/*
 * Describes one cell of a generic risk grid: its coordinate with spans, text, colors, boldness,
 * alignment and border. Also provides a single shared comparer that treats two coordinates as
 * equal when column, row and both spans match.
 */
using System.Windows;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Risks;

public sealed record GenericRiskGridContent(
    GenericRiskGridCoordinate Coordinate,
    string Text,
    ColorPair Colors,
    bool Bold = false,
    TextAlignment TextAlignment = TextAlignment.Center,
    bool Border = true)
{
}

public sealed class GenericRiskGridCoordinateComparer : EqualityComparerBase<GenericRiskGridCoordinate>
{
    /// <summary>
    /// The constructor is private, so this instance is the only one.
    /// </summary>
    public static readonly GenericRiskGridCoordinateComparer Instance = new();

    private GenericRiskGridCoordinateComparer()
        : base(null)
    {
    }

    protected override bool AreNonNullEqual(GenericRiskGridCoordinate x, GenericRiskGridCoordinate y)
    {
        return x.Col == y.Col &&
        x.Row == y.Row &&
        x.ColSpan == y.ColSpan &&
        x.RowSpan == y.RowSpan;
    }

    protected override int GetNonNullHashCode(GenericRiskGridCoordinate obj)
    {
        // The hash uses only fields that AreNonNullEqual also compares, so equal coordinates
        // always get equal hashes.
        return obj.Col + obj.Row * 100 + obj.ColSpan * 1000 + obj.ColSpan * 10000;
    }
}
