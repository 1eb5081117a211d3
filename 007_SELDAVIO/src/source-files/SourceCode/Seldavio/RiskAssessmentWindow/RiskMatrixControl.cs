using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seldavio
{
	/// <summary>
	/// Riskmatrisen: allvarlighet K (rader, 4 överst) mot sannolikhet S (kolumner 3-4, 5-7, 8-10, 11-13, 14-15),
	/// med risktalet i varje cell och den valda cellen markerad. K = -1 eller S = -1 betyder inget val.
	/// </summary>
	public sealed class RiskMatrixControl : Border
	{
		// Risktalen som RiskAssessmentExtensions.GetRiskFigure ger, rad = 4 - K, kolumn = sannolikhetsintervall
		private static readonly int[,] riskFigures =
		{
			{ 4, 5, 6, 7, 8 },
			{ 3, 4, 5, 6, 7 },
			{ 2, 3, 4, 5, 6 },
			{ 1, 2, 3, 4, 5 }
		};

		private static readonly string[] probabilityCaptions = { "3-4", "5-7", "8-10", "11-13", "14-15" };

		private readonly Grid grid = new Grid();
		private int k = -1;
		private int s = -1;
		private bool normalRiskMatrix = true;

		public RiskMatrixControl()
		{
			Child = grid;
			for (int col = 0; col < 6; col++)
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(34) });
			for (int row = 0; row < 5; row++)
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });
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

		private static int ProbabilityColumn(int probability)
		{
			if (probability >= 3 && probability <= 4) return 0;
			if (probability >= 5 && probability <= 7) return 1;
			if (probability >= 8 && probability <= 10) return 2;
			if (probability >= 11 && probability <= 13) return 3;
			if (probability >= 14 && probability <= 15) return 4;
			return -1;
		}

		private void Refresh()
		{
			grid.Children.Clear();
			int selectedRow = k >= 1 && k <= 4 ? 4 - k : -1;
			int selectedCol = ProbabilityColumn(s);

			for (int col = 0; col < 5; col++)
				AddCell(4, col + 1, probabilityCaptions[col], Brushes.White, false);

			for (int row = 0; row < 4; row++)
			{
				AddCell(row, 0, (4 - row).ToString(), Brushes.White, false);
				for (int col = 0; col < 5; col++)
				{
					int figure = riskFigures[row, col];
					// Gråskala: 8-5 hög, 4 medelhög, 3-1 låg
					Brush background = !normalRiskMatrix ? Brushes.White
						: figure >= 5 ? Brushes.DarkGray
						: figure == 4 ? Brushes.Silver
						: Brushes.Gainsboro;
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
