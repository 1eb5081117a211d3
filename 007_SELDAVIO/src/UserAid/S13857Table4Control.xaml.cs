/*
 * Builds a read-only grid table: the constructor lays out 36 fixed text cells in a 9-row by
 * 4-column block, each drawn as a bordered label. UpdateLanguage separately fills the named header
 * and caption text blocks from the translator, so a caller must invoke it before those headers
 * show any text. Only the header texts are translated; the cell values stay as written.
 */
using System.Windows.Controls;

using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;

using TextAlignment = System.Windows.TextAlignment;

namespace Seldavio.UserAid
{
    /// <summary>
    /// Interaction logic for S13857Table4Control.xaml
    /// </summary>
    public partial class S13857Table4Control : UserControl
    {

        /// <summary>
        /// Resolved once from the service locator in the constructor and reused by every
        /// UpdateLanguage call.
        /// </summary>
        private readonly IUITranslator translator;

        public S13857Table4Control()
        {
            translator = SeldavioServices.Get<IUITranslator>();

            InitializeComponent();

            // Row-major data, four entries per table row: a range text for e, then three threshold
            // texts.
            var values = new[] {
                                   "e ≤ 4",         "≥ 2",      "≥ 2",  "≥ 2",
                                   "4 < e ≤ 6",     "≥ 10",     "≥ 5",  "≥ 5",
                                   "6 < e ≤ 8",     "≥ 20",     "≥ 15", "≥ 5",
                                   "8 < e ≤ 10",    "≥ 80",     "≥ 25", "≥ 20",
                                   "10 < e ≤ 12",   "≥ 100",    "≥ 80", "≥ 80",
                                   "12 < e ≤ 20",   "≥ 120",    "≥ 120", "≥ 120",
                                   "20 < e ≤ 30",   "≥ 850 ᴬ",  "≥ 120", "≥ 120",
                                   "30 < e ≤ 40",   "≥ 850",    "≥ 200", "≥ 120",
                                   "40 < e ≤ 120",  "≥ 850",    "≥ 850", "≥ 850",
            };

            // The bound 4 * 9 = 36 must equal the length of values, or indexing throws or skips
            // cells.
            for (int i = 0; i < 4 * 9; ++i)
            {
                var bt = new TextBlock
                         {
                             Text = values[i],
                             TextAlignment = TextAlignment.Center,
                         };

                var l = new Label
                        {
                            Content = bt,
                            Margin = new System.Windows.Thickness(2, 0, 2, 0),
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        };

                // Cells start at grid row 2 and column 2; e.g. i = 5 gives row 2 + 1 = 3 and
                // column 2 + 1 = 3, and i = 35 gives row 10, column 5.
                Grid.SetRow(l, 2 + (i / 4));
                Grid.SetColumn(l, 2 + (i % 4));

                // add border

                var b = new System.Windows.Controls.Border
                        {
                            BorderThickness = new System.Windows.Thickness(.5),
                            BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(51, 51, 51)),
                        };
                // The negative bottom margin stretches each border half a unit down so that
                // vertically adjacent borders overlap.
                b.Margin = new System.Windows.Thickness(0, 0, 0, -.5);

                Grid.SetRow(b, 2 + (i / 4));
                Grid.SetColumn(b, 2 + (i % 4));

                // Adding the border before the label puts the label above it in the shared cell.
                this.grid.Children.Add(b);
                this.grid.Children.Add(l);
            }
        }

        public void UpdateLanguage()
        {
            // The numeral is appended after translation, so only the word is looked up.
            tbTable4.Text = translator.Translate("Tabell¤") + " 4";
            tb13857_BODYPART.Text = translator.Translate("Kroppsdel¤");
            tb13857_ILLUSTRATION.Text = translator.Translate("Illustration¤");
            tb13857_OPENING.Text = translator.Translate("Öppning¤");
            runSafetyDistance.Text = translator.Translate("Skyddsavstånd¤") + ":";
            tb13857_SHAPE1.Text = translator.Translate("Spaltformad¤");
            tb13857_SHAPE2.Text = translator.Translate("Kvadratisk¤");
            tb13857_SHAPE3.Text = translator.Translate("Rund¤");
            tb13857_BODYPART1.Text = translator.Translate("Fingertopp¤");
            tb13857_BODYPART2.Text = translator.Translate("Finger upp till knogled¤");
            tb13857_BODYPART3.Text = translator.Translate("Hand¤");
            tb13857_BODYPART4.Text = translator.Translate("Arm upp till axelled¤");
            runSafetyDistance.Text = translator.Translate("Skyddsavstånd¤");

        }
    }
}
