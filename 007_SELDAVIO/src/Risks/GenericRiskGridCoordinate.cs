/*
 * Locates a grid item by starting column and row plus spans, default one.
 */
using System.Windows;

namespace Seldavio.Risks;

public sealed record GenericRiskGridCoordinate(int Col, int Row, int ColSpan = 1, int RowSpan = 1);
