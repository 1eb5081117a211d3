/*
 * Edits the user's lists (zones, risk sources, causes, damages, verified directives and standards)
 * as multi-line text boxes, along with an editable collection of links. It runs as a standalone
 * window, or embedded in the home page when asControlHack is true. Load fills the boxes and links
 * from an IUserDataReader, Save writes them back through an IUserDataWriter, and SaveAll also
 * commits. Dirty detection compares a snapshot string, taken after loading or saving, with a fresh
 * one. Import and export go through ILegacyUserDataContainer: import redisplays the imported data
 * via Load, while export writes the current UI contents to a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Themes;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using Seldavio.Services;

namespace Seldavio;

[RefactorNote("Det finns en del text i den här klassen som inte översätts")]
[RefactorNote(
    "Det görs en hel del explicita castningar av data här som blir osäkra ifall\r\n                    definitioner för dessa listor ändras.")]
[RefactorNote(
    "För att kunna visas under inställningar på startsidan finns en hack-flagga som\r\n                    gör att vissa knappar bara visas när redigeringen sker i ett eget fönster")]
public partial class UserDataWindow
{
    // Constructor is called from two different contexts - as a window in its own right or as a control folder 
    // in the home page. An ugly hack to differentiate to two uses is required because rules for the latter are 
    // not really concordant to drive "the right look and feel". 
    public UserDataWindow(bool asControlHack, IRiskViewUISettings userUIPreferences, IUITranslator translator,
        IUserDataReader userDataReader, 
        IUserDataWriter userDataWriter, 
        bool switchToLinks)
    {
        InitializeComponent();
            
        // Only the standalone window gets the scale transform from IScaleTransformService; the
        // embedded variant keeps the host's transform.
        if (!asControlHack)
        {
            mainDockPanel.LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
        }

        this.InitWindowSizeAndLocation(SeldavioServices.Get<IUserHostVariableService>(),"lists");
        FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;

        this.translator = translator;
        this.userDataWriter = userDataWriter;

        // Order and indexes for the bottom buttons are unduly linked to where stuff ends up in user interface 
        // Import => first from left
        // Export => second from left
        // OK => first from right
        // Avbryt => second from right

        // Don't rely on xaml editors to insert logical buttons in grid because of localization issues (RTL and so on).
        buttonsToTranslate.Add(buttonGrid.AddElement(new CeButton(TStringExtensions.ToTranslatable("Importera¤"), translator, (o, e) =>
        {
            // Both the file choice and the Yes/Cancel confirmation must succeed. The chosen file
            // then becomes the active data, and Load redraws every box and the link list from it.
            if (openListsFileDialog.ShowDialog() == true && DefaultOptionQuestionResolver.AskYesOrCancel(TStringExtensions.ToTranslatable("Dina tidigare listor kommer att raderas och ersättas av dem i den valda filen. Är du säker på att du vill fortsätta?¤"), translator))
            {
                var reader = SeldavioServices.Get<ILegacyUserDataContainer>().ImportAndMakeActive(openListsFileDialog.FileName);
                Load(reader);
            }
        }, false) { Margin = new Thickness(0, 0, 12, 0) }));

        buttonsToTranslate.Add(buttonGrid.AddElement(new CeButton(TStringExtensions.ToTranslatable("Exportera¤"), translator, (o, e) =>
        {
            if (saveListsFileDialog.ShowDialog() == true)
            {
                var export = SeldavioServices.Get<ILegacyUserDataContainer>().GetExporter();
                // The exporter's Writer receives the current, possibly uncommitted, contents of
                // the UI, not what userDataWriter last committed.
                Save(export.Writer);
                export.SaveAs(saveListsFileDialog.FileName);
            }
        }, false) { Margin = new Thickness(0, 0, 12, 0) }, 1, 0));

        // In embedded use no OK or Cancel button is added, and DialogResult is only ever set by
        // these two handlers.
        if (!asControlHack)
        {
            buttonsToTranslate.Add(buttonGrid.AddElement(new CeButton(TStringExtensions.ToTranslatable("OK¤"), translator,
                (o, e) =>
                {
                    DialogResult = true;
                    Close();
                }, false) { Margin = new Thickness(12, 0, 0, 0) }, 3, 0));

            buttonsToTranslate.Add(buttonGrid.AddElement(new CeButton(TStringExtensions.ToTranslatable("Avbryt¤"), translator, (o, e) =>
            {
                DialogResult = false;
                Close();
            }, false) { Margin = new Thickness(12, 0, 0, 0) }, 4, 0));
        }

        // Runs after all buttons are added, so every CeButton in buttonsToTranslate is refreshed
        // as well.
        UpdateLanguage();


            
        lstLinks.ItemsSource = links;
        FontSize = 13.333333333333332;
        Load(userDataReader);

        // The snapshot is taken after Load, so IsDirty returns false until the user edits
        // something.
        lastSavedState = GetStateStringToDetectDirty();
        if (switchToLinks)
            tabControlLists.SelectedIndex = 2;
    }

    /// <summary>
    /// Can be called again after construction; it re-reads every label and each collected button
    /// from the translator.
    /// </summary>
    public void UpdateLanguage()
    {
        Title = translator.Translate("Listor¤");
        lbZones.Content = translator.Translate("Områden¤");
        lbRiskSources.Content = translator.Translate("Riskkällor¤");
        lbCauses.Content = translator.Translate("Orsaker¤");
        lbDamages.Content = translator.Translate("Skadehändelser¤");
        lbRiskTerms.Content = translator.Translate("Riskbedömning¤");
        lbStandards.Content = translator.Translate("Standarder¤");
        lbVerifiedDirectives.Text = translator.Translate("Verifierade direktiv¤");
        lbVerifiedHarmonizedStandards.Text = translator.Translate("Verifierade harmoniserade standarder¤");
        lbVerifiedNonharmonizedStandards.Text = translator.Translate("Verifierade icke-harmoniserade standarder och specifikationer¤");
        lbLinksHeader.Content = translator.Translate("Länkar¤");
        grpLinks.Header = translator.Translate("Länkar¤");
        tbTitle.Text = translator.Translate("Titel¤");
        tbURL.Text = translator.Translate("URL");
        btAddLink.Content = translator.Translate("Lägg till¤");
        foreach (var b in buttonsToTranslate)
        {
            b.UpdateLanguage();
        }
    }

    /*
     * Target use of this method is:
     * Compare the window state when the window is shown (doesn't have to commit at this point)
     * with the state just before the window is closed to detect if dirty flag should be set,
     * so that Commit() doesn't need to always be called even if changes were done.
     */
    string GetStateStringToDetectDirty()
    {
        // A tab separates the eight parts, and links keep their order. For example, links (Url
        // "a", Title "x") and (Url "b", Title "") give "a-x:b-". Reordering or editing any link
        // therefore changes the string.
        return string.Join("\t", new[]
        {
            tbZones.Text, tbRiskSources.Text, tbCauses.Text, tbDamages.Text,
            tbVerifiedDirectives.Text, tbVerifiedHarmonizedStandards.Text, tbVerifiedNonharmonizedStandards.Text,
            string.Join(":", links.Select(x => x.Url + "-" + x.Title))
        });
    }

    void Load(IUserDataReader userData)
    {
        tbZones.Text = ListToText(userData.Zones);
        tbRiskSources.Text = ListToText(userData.RiskSources);
        tbCauses.Text = ListToText(userData.Causes);
        tbDamages.Text = ListToText(userData.Damages);
        tbVerifiedDirectives.Text = ListToText(userData.VerifiedDirectives);
        tbVerifiedHarmonizedStandards.Text = ListToText(userData.VerifiedHarmonizedStandards);
        tbVerifiedNonharmonizedStandards.Text = ListToText(userData.VerifiedNonharmonizedStandardsAndSpecifications);

        // Each link goes through Copy() before entering a new collection. ItemsSource must be
        // reassigned because the list is still bound to the previous collection instance.
        links = new ObservableCollection<UserDataLink>(userData.AllLinks.Select(l => l.Copy()));
        lstLinks.ItemsSource = links;
            
        links.Select(l => new KeyValuePair<long, UserDataLink>(l.Id, l)).
            ToDictionary(x => x.Key, x => x.Value);
    }

    public void SaveAll()
    {
        // Writes the UI into the writer and commits, then refreshes the snapshot so IsDirty
        // reports false again.
        Save(userDataWriter);
        userDataWriter.Commit();
        lastSavedState = GetStateStringToDetectDirty();
    }

    public bool IsDirty()
    {
        return lastSavedState != GetStateStringToDetectDirty();
    }

    void Save(IUserDataWriter userData)
    {
        userData.SetZones(TextToList(tbZones.Text));
        userData.SetRiskSources(TextToList(tbRiskSources.Text));
        userData.SetCauses(TextToList(tbCauses.Text));
        userData.SetDamages(TextToList(tbDamages.Text));
        userData.SetVerifiedDirectives(TextToList(tbVerifiedDirectives.Text));
        userData.SetVerifiedHarmonizedStandards(TextToList(tbVerifiedHarmonizedStandards.Text));
        userData.SetVerifiedNonharmonizedStandardsAndSpecifications(TextToList(tbVerifiedNonharmonizedStandards.Text));

        // The whole current collection is handed over, including blank links added with the add
        // button.
        UserDataLink[] allLinks = links.ToArray();
        userData.SetLinks(allLinks);
    }

    string ListToText(IReadOnlyList<string> list)
    {
        // Inverse of TextToList: one entry per line, so a round trip keeps non-blank, trimmed
        // entries.
        return string.Join("\r\n", list);
    }

    static IReadOnlyList<string> TextToList(string text)
    {
        List<string> validLines = new List<string>();

        // A null text yields an empty list rather than an exception.
        if (text == null)
        {
            text = string.Empty;
        }

        // Splitting on '\n' leaves trailing '\r' on lines, which the per-line Trim removes. For
        // example, "  a\r\n\r\n b \r\n" becomes "a\r\n\r\n b", then ["a\r", "\r", " b"], and
        // finally ["a", "b"].
        string lines = text.Trim();
        string[] unvalidatedLines = lines.Split('\n');

        foreach (string unvalidatedLine in unvalidatedLines)
        {
            string trimmedLine = unvalidatedLine.Trim();

            if (!string.IsNullOrWhiteSpace(trimmedLine))
            {
                validLines.Add(trimmedLine);
            }
        }

        return validLines;
    }

    void btAddLink_Click(object sender, RoutedEventArgs e)
    {
        // The new blank link is only added to the edited collection; it reaches the writer on the
        // next Save.
        UserDataLink newLink = new UserDataLink();

        links.Add(newLink);
        lstLinks.ScrollIntoView(newLink);
    }

    void btRemoveLink__Click(object sender, RoutedEventArgs e)
    {
        if (DefaultOptionQuestionResolver.AskYesOrCancel(("Är du säker på att du vill radera länken och ta bort kopplingen till alla riskpunkter där den eventuellt används?¤").ToTranslatable(), translator))
        {
            // The button must sit in a StackPanel directly inside a Grid whose DataContext is the
            // link; another item template layout yields null here.
            UserDataLink link = ((((sender as Control)!.Parent as StackPanel)!.Parent as Grid)!.DataContext as UserDataLink)!;

            links.Remove(link);
        }
    }

    void btBrowse_Click(object sender, RoutedEventArgs e)
    {
        OpenFileDialog fd = new OpenFileDialog();

        fd.FileName = "";
        fd.DefaultExt = ".*";
        fd.Filter = "All files (*.*)|*.*";
        if (fd.ShowDialog() == true)
        {
            UserDataLink link = (((sender as Button)!.Parent as StackPanel)!.Parent as Grid)!.DataContext as UserDataLink;

            try
            {
                Uri uri = new Uri(fd.FileName);

                link!.Url = uri.AbsoluteUri;
            }
            catch (Exception)
            { }
        }
    }

    void btExport_Click(object sender, RoutedEventArgs e)
    {
        // Same flow as the export button created in the constructor: current UI contents go to the
        // exporter, not the committed data.
        if (saveListsFileDialog.ShowDialog() == true)
        {
            var export = SeldavioServices.Get<ILegacyUserDataContainer>().GetExporter();
            Save(export.Writer);
            export.SaveAs(saveListsFileDialog.FileName);
        }
    }

    void btImport_Click(object sender, RoutedEventArgs e)
    {
        if (openListsFileDialog.ShowDialog() == true && DefaultOptionQuestionResolver.AskYesOrCancel(TStringExtensions.ToTranslatable("Dina tidigare listor kommer att raderas och ersättas av dem i den valda filen. Är du säker på att du vill fortsätta?¤"), translator))
        {
            // lastSavedState is not refreshed here, so afterwards IsDirty reports true whenever
            // the imported lists differ from the last saved state.
            var reader = SeldavioServices.Get<ILegacyUserDataContainer>().ImportAndMakeActive(openListsFileDialog.FileName);
            Load(reader);
        }
    }

    #region Main mandatory stuff

    // State and what we need for "save when you close window" for this dialog.
    readonly Dictionary<string, ObservableCollection<UserDataLink>> riskItemLinks = 
        new Dictionary<string, ObservableCollection<UserDataLink>>();

    /// <summary>
    /// Replaced by Load on every load or import, so code holding a reference to an older instance
    /// no longer sees the displayed links.
    /// </summary>
    ObservableCollection<UserDataLink> links = new ObservableCollection<UserDataLink>();

    /// <summary>
    /// Reused across clicks, so FileName keeps the last chosen file for the next time the dialog
    /// opens.
    /// </summary>
    private readonly SaveFileDialog saveListsFileDialog = new SaveFileDialog()
        { FileName = "SELDAVIO listor.cel", DefaultExt = ".cel", Filter = "SELDAVIO Listor (.cel)|*.cel" };
    
    private readonly OpenFileDialog openListsFileDialog = new OpenFileDialog()
        { FileName = "SELDAVIO listor.cel", DefaultExt = ".cel", Filter = "SELDAVIO Listor (.cel)|*.cel" };
    readonly IUITranslator translator;
    readonly IUserDataWriter userDataWriter;

    /// <summary>
    /// Set by the constructor and SaveAll; IsDirty compares it against GetStateStringToDetectDirty.
    /// </summary>
    string lastSavedState = String.Empty;
    private readonly List<CeButton> buttonsToTranslate = new List<CeButton>();
        
    #endregion
}
