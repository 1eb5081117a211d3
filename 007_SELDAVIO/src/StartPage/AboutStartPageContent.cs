/*
 * Builds the start page's About view: a logo, an update-status panel with a button, and fixed
 * paragraphs of translated text and links. The paragraphs are created once in the static
 * constructor and shared by every instance. UpdateLanguage rebuilds the whole visual tree and
 * reassigns the update controls each time it runs. A button click either asks the updater in the
 * background whether an update exists or installs one, depending on updateStatus. Results come
 * back to the UI thread through the dispatcher and are shown by SetButtonUpdateSearchState, which
 * rebuilds the view before it sets the status texts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Seldavio.ClickOnceUpdater;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Imaging;

namespace Seldavio.StartPage;

public sealed class AboutStartPageContent : PageElementContentControlBase, IStartPageContent
{
    /// <summary>
    /// Static, so every instance reports the same page id to the start page.
    /// </summary>
    private static readonly StartPageContentId pageId = new StartPageContentId("AboutStartPageProvider", "home");
    StartPageContentId IStartPageContent.PageId => pageId;

    public bool HasUpdateAvailable { get; set; }

    /// <summary>
    /// Starts as NotAvailable, so the first button click checks for an update rather than
    /// installing one.
    /// </summary>
    private UpdateStatus updateStatus = UpdateStatus.NotAvailable;
    /// <summary>
    /// These three controls are replaced with new instances on every UpdateLanguage call. Code that
    /// touches them must run after the rebuild, or it changes controls that are no longer shown.
    /// </summary>
    private CeTextBlock tbUpdateState;
    private StackPanel spUpdateState;
    private CeButton btUpdateSearch;
    private readonly IUITranslator translator;
    private readonly IDispatcher dispatcher;
    private readonly IClickOnceUpdater clickOnceUpdater;
    /// <summary>
    /// Filled once by the static constructor, and read on every rebuild.
    /// </summary>
    private static readonly IReadOnlyList<AboutParagraph> paragraphs;

    /// <summary>
    /// The navbar change indicator follows HasUpdateAvailable. It is set by SetUpdateAvailable but
    /// not by a manual check.
    /// </summary>
    bool IStartPageContent.HasChangeIndicator => HasUpdateAvailable;
    bool IStartPageContent.VisibleInNavBar => true;
    /// <summary>
    /// int.MaxValue is the largest possible sort order, so with ascending sorting no entry with a
    /// smaller value can follow this one.
    /// </summary>
    int IStartPageContent.NavbarSortOrder => int.MaxValue;
    string IStartPageContent.NavbarTitle => "Om SELDAVIO¤".ToTranslatable().Translate(translator);
    NavbarAlignmentEnum IStartPageContent.NavbarAlignment => NavbarAlignmentEnum.Bottom;
    IIcon? IStartPageContent.NavbarIcon { get; }
    private sealed record AboutParagraph(IReadOnlyList<AboutLine> lines);
    /// <summary>
    /// Url is read only when Type is AboutLink. Such lines need a non-null absolute URL, or the Uri
    /// constructor in UpdateLanguage throws.
    /// </summary>
    private sealed record AboutLine(TString Text, CeVisualElement Type, string? Url = null);

    public AboutStartPageContent(IUITranslator translator, IDispatcher dispatcher, IClickOnceUpdater clickOnceUpdater)
    {
        this.translator = translator;
        this.dispatcher = dispatcher;
        this.clickOnceUpdater = clickOnceUpdater;
        // The fields are assigned first because UpdateLanguage translates with translator while it
        // builds the content.
        UpdateLanguage();
    }

    private void CheckForUpdate()
    {
        
    }

    /// <summary>
    /// Runs once per type, before its first use, so the year and all texts are fixed for the life
    /// of the process.
    /// </summary>
    static AboutStartPageContent()
    {
        var runtimeConfigurationManager = SeldavioServices.Get<IRuntimeConfigurationManager>();
        var year = runtimeConfigurationManager.OverrideDate()?.Year.ToString() ?? DateTime.Now.Year.ToString();
        // Each paragraph becomes a group of text blocks followed by a spacer. Strings made with
        // ToTranslatable go through the translator; strings made with DontTranslate are shown as
        // written.
        paragraphs = new[]
        {
            new AboutParagraph(
            [
                new AboutLine(
                    "Kontinuerlig Release | Version [ARG0]¤".ToTranslatable(ApplicationConstants.APPLICATION_VERSION),
                    CeVisualElement.AboutCaption)
            ]),
            new AboutParagraph(
            [
                new AboutLine(
                    "Copyright 2009-[ARG0] Seldavio AB – Alla rättigheter är reserverade Seldavio AB¤"
                        .ToTranslatable(year),
                    CeVisualElement.AboutText)
            ]),
            new AboutParagraph(
            [
                new AboutLine(
                    "Programmet SELDAVIO och samtliga immateriella rättigheter som skyddar detta tillhör Seldavio AB. Otillåten användning eller kopiering utgör olovligt immaterialrättsligt intrång och kan resultera i skadeståndsansvar.¤"
                        .ToTranslatable(),
                    CeVisualElement.AboutText),
                new AboutLine(
                    "Användning av programmet SELDAVIO får endast ske i enlighet med de villkor som gäller för inköpt licens.¤"
                        .ToTranslatable(),
                    CeVisualElement.AboutText),
            ]),
            new AboutParagraph(
            [
                new AboutLine(
                    "Observera att programmet är ett arbetsverktyg. Seldavio AB tar inget ansvar för riskbedömningar gjorda i programmet. Det vilar helt på kompetens och utbildning hos den som använder programmet. För att erhålla lämplig kompetens kontakta Seldavio AB för utbildning.¤"
                        .ToTranslatable(),
                    CeVisualElement.AboutText),
                new AboutLine(
                "SELDAVIO och Seldavio-logotypen är Seldavio ABs varumärken. Användning av varumärkena får endast ske efter Cedocs godkännande och efter sådant godkännande endast i enlighet med Seldavio ABs instruktioner.¤"
                    .ToTranslatable(),
                CeVisualElement.AboutText)
            ]),
            new AboutParagraph(
            [
                new AboutLine(
                    "Kontakta SELDAVIO support:¤"
                        .ToTranslatable(),
                    CeVisualElement.AboutText),
                new AboutLine(
                    "+00 (0)00 000 00 00"
                        .DontTranslate(),
                    CeVisualElement.AboutText),
                new AboutLine(
                    "support@vendor.example"
                        .DontTranslate(),
                    CeVisualElement.AboutLink,
                    "mailto:support@vendor.example")
            ]),
            new AboutParagraph(
            [
                new AboutLine(
                "Denna programvara använder delvis ikoner som tillhandahålls av Google, licensierade under Apache License 2.0.¤"
                .ToTranslatable(),
                CeVisualElement.AboutText),
            new AboutLine(
                "https://www.apache.org/licenses/LICENSE-2.0"
                .DontTranslate(),
            CeVisualElement.AboutLink,
            "https://www.apache.org/licenses/LICENSE-2.0"
                )
            ]),
        };
    }

    /// <summary>
    /// Acts on the last known updateStatus: Available means install, anything else means check
    /// again.
    /// </summary>
    private void OnUpdateSearchClick()
    {
        if (updateStatus == UpdateStatus.Available)
        {
            // The updater's events may be raised off the UI thread, so each handler goes through
            // dispatcher.Invoke before it touches tbUpdateState. The handlers are subscribed on
            // every click that takes this branch.
            clickOnceUpdater.UpdateProgressChanged += (s, e) => dispatcher.Invoke(() => tbUpdateState.Text = "Uppdaterar ... [ARG0]%¤".ToTranslatable(e.ToString()).Translate(translator));
            clickOnceUpdater.UpdateCompleted += (s, e) => dispatcher.Invoke(() =>
                                                                         {
                                                                             tbUpdateState.Text = "Uppdatering appliceras vid nästa omstart av SELDAVIO¤".ToTranslatable().Translate(translator);
                                                                             CeMessageBox.Show("Uppdatering appliceras vid nästa omstart av SELDAVIO¤".ToTranslatable(), translator, IconEnum.RocketsIdentifier);
                                                                             btUpdateSearch.Visibility = Visibility.Collapsed;
                                                                         });
            // Installation runs in the background, and the result callback ignores its value.
            // Progress and completion are reported only through the two handlers above.
            Async.Do(() => clickOnceUpdater.InstallUpdate(), res => { }, null, ThreadPriority.Normal);
        }
        else
        {
            // The availability query runs in the background, and its bool result is marshalled
            // back to the UI thread.
            Async.Do(() => clickOnceUpdater.IsUpdateAvailable(),
                     result => dispatcher.Invoke(() =>
                                                 {
                                                     // Only updateStatus changes here. HasUpdateAvailable
                                                     // keeps its value, so the icon chosen in
                                                     // UpdateLanguage does not change.
                                                     updateStatus = result ? UpdateStatus.Available : UpdateStatus.NotAvailable;
                                                     SetButtonUpdateSearchState();
                                                 }),
                     null,
                     ThreadPriority.Normal);
        }
    }

    /// <summary>
    /// Replaces Content with a new ScrollViewer each time, so any earlier tree and its update
    /// controls are discarded.
    /// </summary>
    internal void UpdateLanguage()
    {
        ScrollViewer sv = new ScrollViewer
                          {
                              VerticalAlignment = VerticalAlignment.Stretch,
                              HorizontalAlignment = HorizontalAlignment.Stretch,
                              VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                              HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                              Background = WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_255).ToBrush(),
                          };
        Content = sv;

        StackPanel sp = new() { Orientation = Orientation.Vertical, Margin = new Thickness(40) };
        sv.Content = sp;
        // The logo takes its left and right margins from the AboutCaption style so it lines up
        // with the caption text. It has fixed top (40) and bottom (22) spacing.
        var themeMargin = WpfStylist.VisualTheme.GetStyle(CeVisualElement.AboutCaption).Layout.Margin;
        sp.Children.Add(new SeldavioLogo
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(themeMargin.Left, 40, themeMargin.Right, 22)
                        });

        // Collapsed until SetButtonUpdateSearchState makes it visible, so a fresh rebuild hides
        // the status line.
        spUpdateState = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(12), Visibility = Visibility.Collapsed };
        tbUpdateState = new CeTextBlock(CeVisualElement.AboutText, "Uppdaterar ... [ARG0]%¤".ToTranslatable("0").Translate(translator)) { TextWrapping = TextWrapping.Wrap, LineHeight = 18, Margin = new Thickness(5) };
        // This replaces the text given in the constructor just above, so the progress text is
        // never shown first.
        tbUpdateState.Text = "Det finns en ny version tillgänglig!¤".ToTranslatable().Translate(translator);

        // The icon depends only on HasUpdateAvailable: a 48 px orange warning triangle when it is
        // true, otherwise a green OK circle. A null icon leaves the Image source empty.
        if (HasUpdateAvailable)
        {
            var image = new Image
            {
                Source = IconResources.GetIcon(IconEnum.WarningTriangleIdentifier)?.GetBitmap(48, Brushes.Orange.Color)
            };
            spUpdateState.Add(image);
            
        }
        else
        {
            var image = new Image
            {
                Source = IconResources.GetIcon(IconEnum.OkCircleIdentifier)?.GetBitmap(48, Brushes.Green.Color)
            };
            spUpdateState.Add(image);
        }
        spUpdateState.Add(tbUpdateState);
        sp.Children.Add(spUpdateState);
        btUpdateSearch = new CeButton("Sök efter uppdateringar¤".ToTranslatable(), translator, (b, a) => OnUpdateSearchClick()) { HorizontalAlignment = HorizontalAlignment.Left };
        sp.Children.Add(btUpdateSearch);

        foreach (AboutParagraph paragraph in paragraphs)
        {
            foreach (AboutLine line in paragraph.lines)
            {
                string translation = line.Text.Translate(translator);
                // A link line gets an empty text block. Its translated text goes inside a
                // Hyperlink inline instead, so it is not shown twice.
                CeTextBlock tbBody = new CeTextBlock(line.Type, line.Type == CeVisualElement.AboutLink ? string.Empty : translation)
                                     {
                                         TextWrapping = TextWrapping.Wrap,
                                         LineHeight = 26
                                     };
                if (line.Type == CeVisualElement.AboutLink)
                {
                    Hyperlink hyperlink = new Hyperlink
                                          {
                                              NavigateUri = new Uri(line.Url!)
                                          };
                    // Clicking the link passes Url straight to Process.Start.
                    hyperlink.RequestNavigate += (s, e) => { Process.Start(line.Url!); };

                    hyperlink.Inlines.Add(translation);

                    tbBody.Inlines.Add(hyperlink);
                }

                sp.Children.Add(tbBody);
            }

            // A spacer with 30 px minimum height follows each paragraph, including the last.
            sp.Children.Add(new ContentControl { MinHeight = 30 });
        }
    }

    /// <summary>
    /// Calls UpdateLanguage first, because the rebuild would otherwise undo the visibility and
    /// texts set below.
    /// </summary>
    private void SetButtonUpdateSearchState()
    {
        UpdateLanguage();
        if (updateStatus == UpdateStatus.Available)
        {
            tbUpdateState.Text = "Det finns en ny version tillgänglig!¤".ToTranslatable().Translate(translator);
            spUpdateState.Visibility = Visibility.Visible;
            // The button receives a TString rather than a translated string, unlike the status
            // text above.
            btUpdateSearch.Text = "Uppdatera nu¤".ToTranslatable();
        }
        else
        {
            tbUpdateState.Text = "Du har senaste version!¤".ToTranslatable().Translate(translator);
            spUpdateState.Visibility = Visibility.Visible;
            btUpdateSearch.Text = "Sök efter uppdateringar¤".ToTranslatable();
        }
    }

    /// <summary>
    /// The control already exists from the constructor, so it is wrapped as it is.
    /// </summary>
    IDeferred<Control> IStartPageContent.GetControl() => new Deferred<Control>(this);
    /// <summary>
    /// Leaving this page is never blocked.
    /// </summary>
    bool IStartPageContent.QueryLeave() => true;

    internal void SetUpdateAvailable()
    {
        // HasUpdateAvailable is set before the rebuild inside SetButtonUpdateSearchState, so that
        // rebuild picks the warning icon and the navbar indicator.
        HasUpdateAvailable = true;
        updateStatus = UpdateStatus.Available;
        SetButtonUpdateSearchState();
    }
    private enum UpdateStatus
    {
        Available,
        NotAvailable
    }
}
