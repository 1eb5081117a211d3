/*
 * Shows a risk item's directive information as tabs, in a language the user picks from a fixed
 * list. The constructor fills the language combo box and then sets initDone; after that, each
 * selection change saves the language and calls Update again for the current item. Update hands
 * the fetch to DoAsync and uses callId so that only the latest request's result reaches
 * SetDirectiveInformation. SetDirectiveInformation clears and rebuilds every tab and keeps the
 * selected tab position where it can. HTML items are turned into RichTextBox paragraphs with
 * regular expressions, and text items go into a read-only wrapping TextBox.
 */
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Seldavio
{
    /// <summary>
    /// Interaction logic for DirectiveTextWindow.xaml
    /// </summary>
    [RefactorNote("För den som ska underhålla kodbasen, och inte tidigare är insatt i den, är det lite\r\n                    konstigt att språk hanteras på ett helt eget sätt vad gäller deklarations-text")]
    [RefactorNote("Formatteringsalternativen som finns lite längre ner i den här filen (html -> rtf) är ganska najs, men\r\n                    frågan är om det verkligen borde sitta ihop med Deklarations-text. Kanske det skulle\r\n                    kunna användas på andra ställen, och i så fall hanteras av en CeRichText-kontroll\r\n                    eller en extension till RichTextBox")]
    public partial class DirectiveTextWindow : Window
    {
        private static readonly ILogger logger = Logger.GetLogger<DirectiveTextWindow>();

        /// <summary>
        /// Order matters: combo box item indices map one-to-one to this array, so the selected
        /// index is turned back into a code by indexing it.
        /// </summary>
        private static readonly string[] languages = { "BG", "ES", "CS", "DA", "DE", "ET", "EL", "EN", "FR", "IT", "LV", "LT", "HU", "MT", "NL", "NO", "PL", "PT", "RO", "SK", "SL", "FI", "SV" };

        /// <summary>
        /// Set to the item whose information was last rendered, after its tabs are built.
        /// </summary>
        private ISchemaRiskItem lastriskItem;
        /// <summary>
        /// Guards the SelectionChanged handler: setting SelectedIndex in the constructor raises
        /// SelectionChanged, and without this flag that would save the preference and call Update
        /// before construction finishes.
        /// </summary>
        private bool initDone;
        private readonly Window parentWindow;

        private readonly IUITranslator translator;
        private readonly IUserLanguagePreferences userLanguagePreferences;
        private readonly IRiskItemTypeManager riskItemTypeManager;
        /// <summary>
        /// Token of the latest Update call; each call replaces it, so a result whose captured token
        /// no longer matches belongs to an older request and is dropped.
        /// </summary>
        private Guid callId = Guid.NewGuid();
        /// <summary>
        /// The item last passed to Update, set before its information arrives; UpdateLanguage
        /// requests it again.
        /// </summary>
        private ISchemaRiskItem current;

        #region Public
        /// <summary>
        /// Applies the scale transform to the root panel and sets up size and position under the
        /// key "DirectiveTextWindow", then fills the language combo and preselects the stored
        /// directive-text language.
        /// </summary>
        public DirectiveTextWindow(
            IUITranslator translator,
            IUserLanguagePreferences userLanguagePreferences,
            IRiskItemTypeManager riskItemTypeManager,
            IUserHostVariableService userHostVariableService)
        {
            InitializeComponent();
            rootDockPanel.LayoutTransform = SeldavioServices
                .Get<IScaleTransformService>()
                .GetScaleTransform();

            FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;

            this.InitWindowSizeAndLocation(
                userHostVariableService,
                "DirectiveTextWindow",
                WindowStartupLocation.CenterScreen,
                WindowState.Normal,
                null);

            this.translator = translator;
            this.userLanguagePreferences = userLanguagePreferences;
            this.riskItemTypeManager = riskItemTypeManager;

            var flang = userLanguagePreferences.GetDirectiveTextLanguage();

            // Fyll i de språk som stöds
            foreach (var lang in languages)
            {
                cmbLanguage.Items.Add(new ComboBoxItem { Content = lang });
            }

            // Stored codes are lower-case (the handler saves them with ToLower), so they are
            // upper-cased to match; a code not in the list gives -1, which leaves no item
            // selected.
            cmbLanguage.SelectedIndex = Array.IndexOf(languages, flang.ToUpper());

            initDone = true;
        }

        /// <summary>
        /// Fetches the current item again so its text appears in the newly chosen language; does
        /// nothing before the first Update.
        /// </summary>
        public void UpdateLanguage()
        {
            // Updatera aktuell deklarations-text
            if (current != null)
                Update(current);
        }

        private void cmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and indexing languages with it
            // would throw.
            if (cmbLanguage.SelectedIndex >= 0 && initDone)
            {
                // Must be saved before UpdateLanguage, because Update reads the language back
                // through GetDirectiveTextLanguage.
                userLanguagePreferences
                    .SetDirectiveTextLanguage(languages[cmbLanguage.SelectedIndex].ToLower());

                UpdateLanguage();
            }
        }

        /// <summary>
        /// A null item is ignored and leaves the shown tabs unchanged.
        /// </summary>
        public void Update(ISchemaRiskItem riskItem)
        {
            if (riskItem == null)
            {
                return;
            }

            // A fresh token is taken and captured in thisCall before the fetch starts; if Update
            // is called for item A and then B, A's callback finds a different callId and is
            // dropped, so B's tabs remain.
            callId = Guid.NewGuid();
            current = riskItem;
            var thisCall = callId;

            // The language is read inside the fetch delegate, so it follows the preference saved
            // by the combo handler.
            this.DoAsync(
                () => riskItem.GetDirectiveInformation(userLanguagePreferences.GetDirectiveTextLanguage()),
                res =>
                {
                    if (thisCall == callId)
                    {
                        SetDirectiveInformation(res, riskItem);
                    }
                },
                ex =>
                {
                    // Failures are only logged; SetDirectiveInformation is not called, so the
                    // previous tabs stay visible.
                    logger.Error(ex);
                });
        }

        /// <summary>
        /// On success the title, items and status bar come from the directive information; on
        /// failure a single translated text tab is shown that names the risk item number.
        /// </summary>
        private void SetDirectiveInformation(ITryResult<IDirectiveInformation> value, ISchemaRiskItem riskItem)
        {
            // The selected index is saved before Clear so the same tab position stays selected for
            // the new item; -1 (nothing selected) counts as 0.
            var selected = tabControl.SelectedIndex;
            selected = selected < 0 ? 0 : selected;
            tabControl.Items.Clear();

            IReadOnlyList<DirectiveInformationItem> infoItems;
            if (value.Success)
            {
                Title = value.Value.Title;
                infoItems = value.Value.Items;
                // The status bar is shown only when the information asks for its available
                // languages.
                statusbar.Visibility = value.Value.ShowAvailableLanguages
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            else
            {
                Title = "Ingen tillgänglig information¤".ToTranslatable().Translate(translator);
                infoItems = new DirectiveInformationItem(
                    "Saknas¤".ToTranslatable().Translate(translator),
                    "Det finns igen mer information tillgänglig om posten ([ARG0])¤".ToTranslatable(riskItem.Number).Translate(translator),
                    DirectiveInformationContentEnum.Text)
                    .ToSingleElementArray();
                statusbar.Visibility = Visibility.Collapsed;
            }

            // Items of any other content type are skipped and get no tab.
            foreach (var item in infoItems)
            {
                if (item.ContentType == DirectiveInformationContentEnum.Html)
                {
                    tabControl.Items.Add(GetHtmlTab(item.Title, item.Content));
                    continue;
                }

                if (item.ContentType == DirectiveInformationContentEnum.Text)
                {
                    tabControl.Items.Add(GetTextTab(item.Title, item.Content));
                    continue;
                }
            }

            if (tabControl.Items.Count > 0)
            {
                // Clamps to the last tab: if tab 3 was selected and the new item has 2 tabs, 2 > 3
                // fails and index 1 is selected.
                selected = tabControl.Items.Count > selected ? selected : tabControl.Items.Count - 1;
                tabControl.SelectedIndex = selected;
            }

            lastriskItem = riskItem;
        }

        /// <summary>
        /// Plain text goes into a read-only, wrapping TextBox inside a ScrollViewer whose vertical
        /// bar appears only when needed, so long text can be scrolled and selected but not edited.
        /// </summary>
        private static TabItem GetTextTab(string header, string content)
        {
            var tab = GetTabItem(header);

            var textControl = new TextBox
            {
                IsReadOnly = true,
                VerticalContentAlignment = VerticalAlignment.Top,
                Padding = new Thickness(2),
                TextWrapping = TextWrapping.Wrap,
                Text = content
            };

            var scrollViewer = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = textControl
            };

            tab.Content = scrollViewer;

            return tab;
        }

        /// <summary>
        /// The header is a TextBlock rather than a bare string, which gives each tab 10 units of
        /// horizontal padding on each side.
        /// </summary>
        private static TabItem GetTabItem(string header)
        {
            var headerTextBlock = new TextBlock
            {
                Padding = new Thickness(10, 2, 10, 2),
                Text = header
            };

            var tab = new TabItem { Header = headerTextBlock };
            return tab;
        }

        #region to RTF
        /// <summary>
        /// Handles a narrow subset of HTML with regular expressions: only &lt;p&gt; elements become
        /// Paragraphs and only &lt;span&gt; elements inside them become Runs, so text outside spans
        /// and any other markup is dropped. Null or empty content gives an empty RichTextBox.
        /// </summary>
        private static TabItem GetHtmlTab(string header, string content)
        {
            var tab = GetTabItem(header);

            var richTextBox = new RichTextBox
            {
                IsReadOnly = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            tab.Content = richTextBox;

            if (!string.IsNullOrEmpty(content))
            {
                // Only sup-wrapped digit spans with class "P1 T4" are removed, and this happens
                // before span parsing so they never become runs.
                content = Regex.Replace(content, "<sup><span class=\"P1 T4\">\\d+</span></sup>", ""); // Fotnotssiffror

                // Non-greedy and without RegexOptions.Singleline, so a paragraph containing a line
                // break does not match, and <p> tags that carry attributes are not matched either.
                var paragraphmatches = Regex.Matches(content, "<p>(.*?)</p>");
                foreach (Match paragraphmatch in paragraphmatches)
                {
                    var paragraph = new Paragraph();

                    var first = true;
                    // Group 3 holds the class list and group 4 the inner text; id and class are
                    // recognised only in that order, and a nested span ends at the first </span>.
                    var spanmatches = Regex.Matches(paragraphmatch.Groups[1].Value, "<span( id=\"[^\"]*\")?( class=\"([^\"]*)\")?[^>]*>(.*?)</span>");
                    foreach (Match spanmatch in spanmatches)
                    {
                        var text = spanmatch.Groups[4].Value;
                        // Links keep their text and lose the tag. Entities are decoded one at a
                        // time with &amp; after &gt;, so "&amp;gt;" becomes "&gt;" rather than
                        // ">".
                        text = Regex.Replace(text, "<a href=\"[^\"]*\">(.*?)</a>", "$1");
                        text = text.Replace("&gt;", ">");
                        text = text.Replace("&amp;", "&");
                        text = text.Replace("&quot;", "\"");
                        text = text.Replace("&#x27;", "'");

                        var run = new Run(text);
                        // Class checks run in priority order: T32 over T34, and T34 over T33. T4
                        // applies only when it is the last class, so "P1 T4" gives 10pt Arial but
                        // "T4 P1" does not.
                        if (spanmatch.Groups[3].Success)
                        {
                            var classes = spanmatch.Groups[3].Value.Split(' ');
                            if (classes.Contains("T32"))
                            {
                                run.FontWeight = FontWeights.Bold;
                                run.Foreground = Brushes.Red;
                                run.FontStyle = FontStyles.Italic;
                            }
                            else if (classes.Contains("T34"))
                            {
                                run.Foreground = Brushes.Red;
                                run.FontStyle = FontStyles.Italic;
                            }
                            else if (classes.Contains("T33"))
                            {
                                run.FontWeight = FontWeights.Bold;
                                run.FontStyle = FontStyles.Italic;
                            }
                            else if (classes.Length > 0 && classes[classes.Length - 1] == "T4")
                            {
                                run.FontSize = 10;
                                run.FontFamily = new FontFamily("Arial");
                            }
                        }

                        // Only a paragraph's first run is checked. If it starts with a dash, an en
                        // dash, or a letter marker such as "a) " or "(b) ", the paragraph gets a
                        // hanging indent: wrapped lines sit 14 units in while the first line
                        // starts at the left edge.
                        if (first)
                        {
                            var opsmatch = Regex.Match(text, @"^([-–] |\(?[a-z]\) )");
                            if (opsmatch.Success)
                            {
                                paragraph.Margin = new Thickness(14, 0, 0, 0);
                                paragraph.TextIndent = -14;
                            }
                        }

                        first = false;
                        paragraph.Inlines.Add(run);
                    }

                    richTextBox.Document.Blocks.Add(paragraph);
                }
            }

            return tab;
        }
        #endregion
        #endregion

    }
}
