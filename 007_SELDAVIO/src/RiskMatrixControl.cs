/*
 * Draws a risk matrix as a WPF Border around a six-by-five grid and rebuilds every cell whenever
 * K, S or the normal/plain mode changes. Risk figures come from RiskAssessmentExtensions' table.
 * The cell at row 4 - K, in the column that GetProbabilityIndex gives for S, gets a red border and
 * bold text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio
{
	/// <summary>
	/// Riskmatrisen: allvarlighet K (rader, 4 överst) mot sannolikhet S (kolumner 3-4, 5-7, 8-10, 11-13, 14-15),
	/// med risktalet i varje cell och den valda cellen markerad. K = -1 eller S = -1 betyder inget val.
	/// </summary>
	public sealed class RiskMatrixControl : Border
	{
		private static readonly string[] probabilityCaptions = { "3-4", "5-7", "8-10", "11-13", "14-15" };

		private readonly Grid grid = new Grid();
		private int k = -1;
		private int s = -1;
		private bool normalRiskMatrix = true;

		public RiskMatrixControl()
		{
			Child = grid;
			// The six columns are one label column plus five probability columns; the five rows
			// are four severity rows plus the caption row at the bottom.
			for (int col = 0; col < 6; col++)
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(34) });
			for (int row = 0; row < 5; row++)
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });
			// Because k and s start at -1, the first drawing has no selected cell.
			Refresh();
		}

		public int K
		{
			get => k;
			set { k = value; Refresh(); }
		}

		public int S
		{
			get => s;
			set { s = value; Refresh(); }
		}

		public void ShowAsNormalRiskMatrix(bool normal)
		{
			normalRiskMatrix = normal;
			Refresh();
		}

		private void Refresh()
		{
			// Without clearing, each refresh would stack new cells on top of the old ones.
			grid.Children.Clear();
			// K = 3 selects row 1; any K outside 1 to 4, such as -1, gives -1, and no row is
			// highlighted.
			int selectedRow = k >= 1 && k <= 4 ? 4 - k : -1;
			int selectedCol = RiskAssessmentExtensions.GetProbabilityIndex(s);

			for (int col = 0; col < 5; col++)
				AddCell(4, col + 1, probabilityCaptions[col], Brushes.White, false);

			for (int row = 0; row < 4; row++)
			{
				AddCell(row, 0, (4 - row).ToString(), Brushes.White, false);
				for (int col = 0; col < 5; col++)
				{
					// Risktalen som RiskAssessmentExtensions.GetRiskFigure ger, rad = 4 - K, kolumn = sannolikhetsintervall
					int figure = RiskAssessmentExtensions.riskFigureTabletable[row, col];
					// Gråskala: 8-5 hög, 4 medelhög, 3-1 låg
					Brush background = !normalRiskMatrix ? Brushes.White
						: figure >= 5 ? Brushes.DarkGray
						: figure == 4 ? Brushes.Silver
						: Brushes.Gainsboro;
					// col + 1 skips the label column; when normalRiskMatrix is false, every figure
					// cell is white.
					AddCell(row, col + 1, figure.ToString(), background, row == selectedRow && col == selectedCol);
				}
			}
		}

		private void AddCell(int row, int col, string text, Brush background, bool selected)
		{
			var cell = new Border
			{
				Background = background,
				BorderBrush = selected ? Brushes.Red : Brushes.Gray,
				BorderThickness = new Thickness(selected ? 2 : 0.5),
				Child = new TextBlock
				{
					Text = text,
					TextAlignment = TextAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center,
					FontWeight = selected ? FontWeights.Bold : FontWeights.Normal
				}
			};
			Grid.SetRow(cell, row);
			Grid.SetColumn(cell, col);
			grid.Children.Add(cell);
		}
	}
}
