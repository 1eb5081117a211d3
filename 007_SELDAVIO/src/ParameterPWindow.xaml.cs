/*
 * Implements a dialog that helps the user choose between parameters P1 and P2 by rating five
 * factors, each as A, B or C, in combo boxes. Every selection change runs Update, which dims the
 * result table while any factor still shows its placeholder item, and moves an indicator to the
 * overall-score row that the A/B/C mix points to. The choice leaves the window through the public
 * SelectedP field, set by the two select buttons or by a hyperlink's Tag just before closing.
 * UpdateLanguage fills every visible text through the shared translator.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Linq;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Globalization.Tools;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Themes;
using static Seldavio.Globalization.Text.AppLang;

namespace Seldavio
{
    /// <summary>
    /// Interaction logic for ParameterPWindow.xaml
    /// </summary>
    public partial class ParameterPWindow : Window
    {
        /// <summary>
        /// Holds "P1", "P2" or a clicked hyperlink's Tag once the user has chosen. It stays null
        /// when the window is closed with btClose or the title bar, so callers must treat null as
        /// "no choice".
        /// </summary>
        public string SelectedP;

        /// <summary>
        /// Resolved from the service locator before InitializeComponent, so it is ready before any
        /// text is set.
        /// </summary>
        private readonly IUITranslator translator;

        public ParameterPWindow()
        {
            // Taken from the service locator once and reused for every string in UpdateLanguage.
            translator = SeldavioServices.Get<IUITranslator>();
            FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;
            InitializeComponent();
            // Must follow InitializeComponent, because rootBorder is only assigned while the XAML
            // is loaded.
            rootBorder.LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();

            // Each select button writes a fixed value and closes without setting DialogResult,
            // unlike btClose.
            btSelectP1.Click += (s, e) =>
            {
                SelectedP = "P1";
                Close();
            };

            btSelectP2.Click += (s, e) =>
            {
                SelectedP = "P2";
                Close();
            };

            // The designer skips translation, so the window can render at design time without the
            // translator.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                UpdateLanguage();
            }

            // Runs once after all controls exist, so the indicator matches the combo boxes'
            // initial selections before any SelectionChanged event passes the IsInitialized guard.
            Update();
        }

        /// <summary>
        /// Public so the window's texts can be refreshed again after the UI language changes.
        /// </summary>
        public void UpdateLanguage()
        {            
            // Translated once and reused for the five row labels and the five placeholder combo
            // items.
            string selectTranslation = SELECT_WITH_MINUS_AROUND.Translate(translator);

            //1. Användare av maskin
            tbPPAR_USE_BY.Text = translator.Translate("1. Användare av maskin¤");
            tbSELECT1.Text = selectTranslation;
            tbPPAR_USE_SKILLED.Text = translator.Translate("Utbildad person - A¤");
            tbPPAR_USE_UNSKILLED.Text = translator.Translate("Outbildad person - B¤");

            //2. Hastighet på den del av maskin som kan ge upphov till riskfylld situation
            tbPPAR_SPEED.Text = translator.Translate("2. Hastighet på den del av maskin som kan ge upphov till riskfylld situation (beroende på den specifika maskinen samt tid att undvika en riskfylld situation)¤");
            tbSELECT2.Text = selectTranslation;
            tbPPAR_SPEED_LOW.Text = translator.Translate("Låg hastighet eller väldigt långsamt händelseförlopp\nt.ex. < 250 mm/s, tid till riskkälla ≥ 3 s och/eller tillräcklig tid att undkomma - A¤");
            tbPPAR_SPEED_MEDIUM.Text = translator.Translate("Medelmåttlig hastighet eller händelseförlopp\nt.ex. 251 mm/s till 1 000 mm/s, tid till riskkälla <3 s och/eller begränsad tid att undkomma - B¤");
            tbPPAR_SPEED_HIGH.Text = translator.Translate("Hög hastighet eller händelseförlopp\nt.ex. > 1 000 mm/s, tid till riskkälla <1 s och/eller ingen till för liten tid att undkomma - C¤");

            // 3. Utrymme/omgivnings inverkan på möjlighet att undkomma fara 
            tbPPAR_SPATIAL.Text = translator.Translate("3. Utrymme/omgivnings inverkan på möjlighet att undkomma fara¤");
            tbSELECT3.Text = selectTranslation;
            tbPPAR_SPATIAL_EASILY.Text = translator.Translate("God möjlighet\nmöjligt i ≥ 50 % av fallen - A¤");
            tbPPAR_SPATIAL_OCCASIONALLY.Text = translator.Translate("Begränsad möjlighet\nmöjligt i < 50 % av fallen - B¤");
            tbPPAR_SPATIAL_NOT_POSSIBLE.Text = translator.Translate("Ingen möjlighet - C¤");

            // 4. Möjlighet att upptäcka eller förutse fara 
            tbPPAR_RECOG.Text = translator.Translate("4. Möjlighet att upptäcka eller förutse fara\n(t.ex varma/kalla ytor, icke-joniserande strålning etc.)¤");
            tbSELECT4.Text = selectTranslation;
            tbPPAR_RECOG_EASY.Text = translator.Translate("God möjlighet att upptäcka eller förutse fara\nmöjligt i ≥ 50 % av fallen - A¤");
            tbPPAR_RECOG_OCCASIONAL.Text = translator.Translate("Begränsad möjlighet att upptäcka eller förutse fara\nmöjligt i < 50 % av fallen - B¤");
            tbPPAR_RECOG_NOT_POSSIBLE.Text = translator.Translate("Ingen möjlighet att upptäcka eller förutse fara\nt.ex instrument för detektering nödvändigt, mänskliga sinnen kan inte upptäcka faran, miljöförhållanden omöjliggör upptäckt  - C¤");
                                    
            //5. Operationers komplexitet
            tbPPAR_COMPLEXITY.Text = translator.Translate("5. Operationers komplexitet\n(antal mänskliga interaktioner och/eller tidsbegränsning för interaktion)¤");
            tbSELECT5.Text = selectTranslation;
            tbPPAR_COMPLEXITY_LOW.Text = translator.Translate("Låg komplexitet\nt.ex. justera arbetsstyckets klammor\nMycket låg komplexitet/ingen interaktion\nt.ex. mata in arbetsstycke i maskinen - A¤");
            tbPPAR_COMPLEXITY_MEDIUM.Text = translator.Translate("Medium till hög komplexitet\nt.ex. felsökning, användning av hålldon för manövrering eller inställning av maskin - B¤"); 
            
            //Help text
            tblNote1.Text = translator.Translate("Tänk på: Samtliga mätetal i faktorer ovan bör betraktas som vägledande enligt EN ISO 13849-1:2023 och kan skilja sig mellan olika standarder och maskin/produkttypers användningsområde.¤");
            
            //Overall score
            tbOverallScore.Text = translator.Translate("Helhetsbedömning¤");
            tbOneOrMoreC.Text = translator.Translate("Ett eller flera \"C\"¤");
            tbNoCTwoBTheRestA.Text = translator.Translate("Inget \"C\", två \"B\", resterande \"A\"¤");
            tbNoCThreeOrMoreB.Text = translator.Translate("Inget \"C\", tre eller flera \"B\"¤");
            tbNoCeOneOrNoBTheRestA.Text = translator.Translate("Inget \"C\", ett eller inget \"B\", resterande \"A\"¤");
            // Uses a translatable template with an [ARG0] placeholder filled with "P", so the
            // parameter name stays outside the translated text; the select buttons below use the
            // same pattern with "P1" and "P2".
            tbParameterP.Text = TStringExtensions.ToTranslatable("Parameter \"[ARG0]\"¤arg0=namn på parameter","P").Translate(translator);
            tbDependingOnTheSituation.Text = translator.Translate("(beroende på aktuell situation)¤");

            tblNote2.Text = translator.Translate("Tänk på: P1 bör endast väljas om det finns en realistisk möjlighet att undvika skada, eller avsevärt reducera dess omfattning. Annars bör P2 väljas.¤");

            // These are the placeholder items that Update checks through IsSelected to decide
            // whether the result table is dimmed.
            cmbiSelect1.Content = selectTranslation;
            cmbiSelect2.Content = selectTranslation;
            cmbiSelect3.Content = selectTranslation;
            cmbiSelect4.Content = selectTranslation;
            cmbiSelect5.Content = selectTranslation;

            Title = translator.Translate("Val av parameter P1 eller P2¤");
            btClose.Content = translator.Translate("Stäng¤");
            btSelectP1.Content = TStringExtensions.ToTranslatable("Välj [ARG0]¤arg0=det man väljer", "P1").Translate(translator);
            btSelectP2.Content = TStringExtensions.ToTranslatable("Välj [ARG0]¤arg0=det man väljer", "P2").Translate(translator);
        }

        /// <summary>
        /// Sets DialogResult to true but leaves SelectedP unchanged, so a caller reading SelectedP
        /// after this close gets null unless a choice was made earlier.
        /// </summary>
        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Recomputes the highlighted overall-score row from the five factor combo boxes, and is
        /// shared by the constructor and the SelectionChanged handler.
        /// </summary>
        private void Update()
        {
            //Update colors
            if (cmbiSelect1.IsSelected || cmbiSelect2.IsSelected || cmbiSelect3.IsSelected || cmbiSelect4.IsSelected || cmbiSelect5.IsSelected)
            {
                // While any factor is still unselected, the indicator is hidden and the table
                // faded, but the row below is still computed from the remaining tags.
                SelectedRowIndicator.Visibility = Visibility.Hidden;
                borderBottomTable.Opacity = 0.7;
            }
            else
            {
                SelectedRowIndicator.Visibility = Visibility.Visible;
                borderBottomTable.Opacity = 1;
            }

            //Calculate
            var selected = new string[]
                { (cmbUseBy.SelectedItem as ComboBoxItem).Tag as string,
                (cmbSpeed.SelectedItem as ComboBoxItem).Tag?.ToString(),
                (cmbSpatial.SelectedItem as ComboBoxItem).Tag?.ToString(),
                (cmbRecognition.SelectedItem as ComboBoxItem).Tag?.ToString(),
                (cmbComplexity.SelectedItem as ComboBoxItem).Tag?.ToString() };

            int row = 0;
            string combined = string.Concat(selected);
            // Any C wins outright; only with no C does the number of Bs decide the row.
            if (combined.Contains("C"))
            {
                row = 1;
            }
            else
            {
                // The three B-count branches together cover every count, so row always ends as 1
                // to 4 and the initial 0 is never used. For example, tags A, B, B, A, A give
                // "ABBAA" with two Bs, so row 3 is chosen.
                if (combined.Count(t => t == 'B') >= 3)
                {
                    row = 2;
                }
                else if (combined.Count(t => t == 'B') == 2)
                {
                    row = 3;
                }
                else if (combined.Count(t => t == 'B') <= 1)
                {
                    row = 4;
                }
            }
            // The indicator moves to a grid row, so the result rows must sit in rows 1 to 4 of the
            // indicator's parent grid, in the order checked above.
            Grid.SetRow(SelectedRowIndicator, row);
        }

        /// <summary>
        /// Shared by all five factor combo boxes, so any change re-evaluates the whole table.
        /// </summary>
        private void combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still applying initial
            // selections, before Update's other controls are assigned, so updates wait until the
            // window is initialized.
            if (IsInitialized)
            {
                Update();
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The chosen value comes from the clicked hyperlink's Tag rather than a fixed string,
            // so the XAML decides which P each hyperlink selects.
            Hyperlink hyperlink = e.Source as Hyperlink;
            SelectedP = hyperlink.Tag as string;
            Close();
        }
    }
}
