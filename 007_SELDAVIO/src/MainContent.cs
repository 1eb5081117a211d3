/*
 * Builds and runs the main editing surface for one open document: a WPF content control with a
 * top-level tab control, menus, a status bar and language switching. The constructor wires
 * everything from an IEditorContent. It creates one risk tab per risk item type in the document's
 * schema, adds save menus only in manual persistence mode, and subscribes to document property
 * changes. Those changes funnel into UpdateVisibilities, which shows or hides tabs and enables
 * editing according to the lock verification state. Undo, redo, inspection and risk item
 * navigation all end by asking the data lookup service to focus the control holding a changed data
 * id, which relies on lookup handlers registered shortly after construction. The measure plan tab
 * is built lazily by the nested MeasureTabContent when it is first selected.
 */
#nullable enable
namespace Seldavio
{
    using Seldavio.Data.Contract;
    using Seldavio.Document.Model.SeldavioDocument;
    using Seldavio.Document.Model.FileFormat;
    using Seldavio.Document.Model.Schema;
    using Seldavio.Globalization;
    using Seldavio.Globalization.Tools;
    using Seldavio.Licenses;
    using Seldavio.Printing.Four;
    using Seldavio.Risks.Editor;
    using Seldavio.Services;
    using Seldavio.Services.License;
    using Seldavio.Services.Meta;
    using Seldavio.Services.Settings;
    using Seldavio.Settings;
    using Seldavio.Toolbox;
    using Seldavio.Toolbox.Collections;
    using Seldavio.Toolbox.Configuration;
    using Seldavio.Toolbox.IOC;
    using Seldavio.Toolbox.Logging;
    using Seldavio.Toolbox.Objects;
    using Seldavio.Toolbox.Threads;
    using Seldavio.Toolbox.WorkInProgress;
    using Seldavio.UI.Wpf;
    using Seldavio.UI.Wpf.Bindings;
    using Seldavio.UI.Wpf.ClientStatus;
    using Seldavio.UI.Wpf.Controls;
    using Seldavio.UI.Wpf.Eventing;
    using Seldavio.UI.Wpf.Exports;
    using Seldavio.UI.Wpf.GenericForms;
    using Seldavio.UI.Wpf.Globalization;
    using Seldavio.UI.Wpf.Layout;
    using Seldavio.UI.Wpf.QuestionResolvers;
    using Seldavio.UI.Wpf.ReadModel;
    using Seldavio.UI.Wpf.Resources;
    using Seldavio.UI.Wpf.Themes;
    using Seldavio.UI.Wpf.UserFunctions;
    using Seldavio.UserAid;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public partial class MainContent : ContentControl, IDocumentViewerCallback, IManualPersistenceQueueChangeCallback, IControlWithUIState, IRiskItemViewer
    {
        #region Fields

        private static readonly ILogger logger = Logger.GetLogger<MainContent>();
        /// <summary>
        /// Risk item schema of the document, resolved once in the constructor with GetOrThrow.
        /// UpdateVisibilities, NavigateToRiskItem and the measure plan all read this same instance.
        /// </summary>
        private readonly IRiskItemsSchema schema;

        /// <summary>
        /// Internal, so other classes in the assembly can reach the editor content behind this
        /// view. Every document read and write in this class goes through it.
        /// </summary>
        internal readonly IEditorContent editorContent;

        private readonly ILockVerificationService lockVerificationService;
        private readonly IConstructionAidWindowService constructionAidWindowService;
        private readonly IDispatcher dispatcher;
        private readonly IDocumentService documentService;
        private readonly ILicenseSettingsService licenseSettingsService;
        private readonly IRiskItemsSchemaVisibleSupportManager riskItemsSchemaUISupportManager;
        private readonly IWpfDataToContentLookupService dataLookupService;
        private readonly IClientStatusService clientStatusService;

        /// <summary>
        /// Holds one entry per risk item type of the schema and is filled in the constructor. Keys
        /// compare with IdComparer, so equal ids held in different objects find the same tab.
        /// </summary>
        private readonly Dictionary<RiskItemTypeId, RiskTabContent> riskTabsById;
        private readonly ISettingsDataService settingsDataService;

        /// <summary>
        /// saveTextMenu and saveIconMenu exist only when the editor runs in manual persistence
        /// mode, and saveAsMenu only when AllowSaveAs is true. Otherwise they stay null, which is
        /// why UpdateLanguage and UpdateSaveMenu check them before use.
        /// </summary>
        private readonly MenuItem saveTextMenu;
        private readonly MenuItem saveIconMenu;
        private readonly MenuItem saveAsMenu;
        /// <summary>
        /// The print and export menus always exist. Their handlers are attached in the constructor
        /// and their headers are set in UpdateLanguage.
        /// </summary>
        private readonly MenuItem printMenu = new();
        private readonly MenuItem exportMenu = new();
        private readonly MenuItem sisMenu;

        private readonly MenuItem userAidMenu;

        /// <summary>
        /// Created inside the constructor's try block, before GrayUnGray first runs, because
        /// GrayUnGray writes its ExportEnabled.
        /// </summary>
        private readonly MeasureTabContent measureTabContent;
        private readonly IUITranslator uiTranslator;
        /// <summary>
        /// The last language applied by UpdateLanguage. It is null until the first call, so that
        /// first call always does the full retranslation.
        /// </summary>
        private LanguageEnum? lastUpdatedLanguage;

        /// <summary>
        /// Refreshed from the undo handler on every document property change, with line breaks
        /// flattened to spaces.
        /// </summary>
        private string lastUndoText = string.Empty;
        private string lastRedoText = string.Empty;
        /// <summary>
        /// Keyed by reference identity through InstanceComparer, so lookups match the exact TabItem
        /// instances created by the XAML.
        /// </summary>
        private readonly IReadOnlyDictionary<TabItem, CeTabHeader> headersByTabItem;
        /// <summary>
        /// Maps each language to its menu item. It is used both to set check marks and, in
        /// btLang_Click, to find which language a clicked item stands for.
        /// </summary>
        private readonly IReadOnlyDictionary<LanguageEnum, MenuItem> changeLangMenus;
        /// <summary>
        /// Settings key for the image drop zone flag. When no value is stored, the flag is read as
        /// true.
        /// </summary>
        private const string SHOWDROPZONESETTING = "showdropzone";
        /// <summary>
        /// UI state key under which GetControlUIState stores the selected top-level tab index.
        /// </summary>
        private const string UI_STATE_KEY_TAB_INDEX = "mainContentTabIndex";

        #endregion Fields

        /// <summary>
        /// Looked up on every read. UpdateTitle checks it for null, because the control may not yet
        /// sit in a window.
        /// </summary>
        private Window parentWindow => this.GetParentWindow();

        /// <summary>
        /// Shortcut to the document held by the editor content, read anew on each access.
        /// </summary>
        private ISeldavioDocument seldavioDocument => this.editorContent.Document;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainContent"/> class.
        /// </summary>
        [RefactorNote("Det finns en GC.Collect() i konstruktorn, varför?")]
        public MainContent(IEditorContent editorContent, ILockVerificationService lockVerificationService, IUITranslator uiTranslator, ILicenseService licenseService,
                           IConstructionAidWindowService constructionAidWindowService, IDispatcher dispatcher, IDocumentService documentService,
                           IRiskItemsSchemaVisibleSupportManager riskItemsSchemaUISupportManager, IUserHostVariableService userHostVariableService,
                           IDirectiveViewerService directiveViewerService, IWpfDataToContentLookupService dataLookupService,
                           IClientStatusService clientStatusService, IPrintoutManager printoutManager, IExportManager exportManager,
                           IRiskItemDescriptionViewerService riskItemDescriptionViewer, ILicenseSettingsService licenseSettingsService,
                           ISettingsDataService settingsDataService)
        {
            // Only the services used after construction are kept in fields. The others are handed
            // straight to child views or captured by the handlers below.
            this.editorContent = editorContent;
            this.lockVerificationService = lockVerificationService;
            this.uiTranslator = uiTranslator;
            this.constructionAidWindowService = constructionAidWindowService;
            this.dispatcher = dispatcher;
            this.documentService = documentService;
            this.riskItemsSchemaUISupportManager = riskItemsSchemaUISupportManager;
            this.dataLookupService = dataLookupService;
            this.clientStatusService = clientStatusService;
            this.licenseSettingsService = licenseSettingsService;
            this.settingsDataService = settingsDataService;

            // Creates the XAML-declared controls (tabs, menus, mainData and the rest) that the
            // remainder of the constructor configures.
            InitializeComponent();

            // Registers this control with the editor content as its IRiskItemViewer, whose
            // NavigateToRiskItem is implemented at the end of the class.
            this.editorContent.RegisterRiskItemViewer(this);

            // Each fixed top-level tab gets a CeTabHeader holding a translatable caption.
            // SetMenuAndTabCaptionText later retranslates these same header objects instead of
            // replacing them.
            this.headersByTabItem = new Dictionary<TabItem, CeTabHeader>(InstanceComparer<TabItem>.Instance)
            {
                { this.tabMain, new CeTabHeader("Teknisk dokumentation¤".ToTranslatable()) },
                { this.tabRiskAssessment, new CeTabHeader("Riskbedömning¤".ToTranslatable()) },
                { this.tabMeasures, new CeTabHeader("Åtgärdsplan¤".ToTranslatable()) },
                { this.tabDeclaration, new CeTabHeader("Försäkran¤".ToTranslatable()) },
                { this.tabCheckReport, new CeTabHeader("Kontrollrapport¤".ToTranslatable()) },
                { this.tabCEOrMachineMark, new CeTabHeader("CE-skylt¤".ToTranslatable()) },
                { this.tabTestReportLiftingEquipment, new CeTabHeader("Provningsprotokoll för lyftutrustning¤".ToTranslatable()) },
            };
            foreach (KeyValuePair<TabItem, CeTabHeader> item in this.headersByTabItem)
            {
                // The header object itself becomes the tab header, so a later UpdateText on it
                // changes what the tab shows.
                item.Key.Header = item.Value;
            }

            // The check mark ends up reflecting the stored drop zone setting, or true when nothing
            // has been stored yet.
            this.mniShowImageDropzone.IsChecked = false;
            this.mniShowImageDropzone.IsChecked = settingsDataService.GetObject<bool>(SHOWDROPZONESETTING).GetValueOrDefault(true);

            // The first tab's mainData control receives the same editor content instance as this
            // view.
            mainData.editorContent = editorContent;

            // Ctrl+F moves focus to the search box of the risk item tab currently shown inside the
            // risk assessment tab. The key is marked handled only when FocusSearch reports
            // success, so otherwise other handlers still see it.
            this.tabControl.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.F)
                {
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        if (this.tabControl.SelectedItem is TabItem tabItem)
                        {
                            if (tabItem.Content is TabControl riskTabControl)
                            {
                                if (riskTabControl == this.riskAssessmentTabControl)
                                {
                                    if (riskTabControl.SelectedItem is TabItem tabItemChild)
                                    {
                                        if (tabItemChild.Content is RiskItemTabContent riskContent)
                                        {
                                            e.Handled = riskContent.FocusSearch();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Ctrl+S saves only in manual persistence mode. The event is not marked handled,
                // so it keeps routing after the save has started.
                if (editorContent.PersistenceMode == PersistenceModeEnum.Manual)
                {
                    if (e.Key == Key.S)
                    {
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            this.SavePendingChanges();
                        }
                    }
                }
            };

            this.changeLangMenus = new Dictionary<LanguageEnum, MenuItem>
            {
                { LanguageEnum.sv, this.mniLangSV },
                { LanguageEnum.en, this.mniLangEN },
                { LanguageEnum.no, this.mniLangNO },
                { LanguageEnum.fi, this.mniLangFI },
                { LanguageEnum.de, this.mniLangDE },
                { LanguageEnum.da, this.mniLangDA },
                { LanguageEnum.fr, this.mniLangFR },
                { LanguageEnum.es, this.mniLangES },
                { LanguageEnum.pl, this.mniLangPL }
            };
            // The opacity handler is attached before IsEnabled is assigned. Languages missing from
            // LanguageHelper.SupportedLanguages therefore fade to half opacity as they become
            // disabled, while supported ones stay enabled at full opacity.
            foreach (KeyValuePair<LanguageEnum, MenuItem> item in this.changeLangMenus)
            {
                item.Value.IsEnabledChanged += (s, e) =>
                {
                    item.Value.Opacity = item.Value.IsEnabled ? 1.0 : 0.5;
                };
                item.Value.IsEnabled = LanguageHelper.SupportedLanguages.Contains(item.Key);
            }

            this.riskTabsById = new Dictionary<RiskItemTypeId, RiskTabContent>(IdComparer<RiskItemTypeId>.Instance);
            // GetOrThrow makes construction fail if the document names a schema the schema manager
            // cannot provide.
            this.schema = SeldavioServices.Get<IRiskItemsSchemaManager>().GetSchema(editorContent.Document.RiskItemsSchema).GetOrThrow();
            // Creates one risk tab per risk item type, in schema order. Each RiskItemTabContent is
            // bound to the document's items of that type and takes its remaining services from the
            // SeldavioServices locator.
            foreach (var riskItemType in this.schema.RiskItemTypes)
            {
                var tab = new TabItem();
                // Risk tab headers start from the type's shorter name.
                tab.Header = new CeTabHeader(riskItemType.ShorterName);

                var content = new RiskItemTabContent(
                    seldavioDocument.GetRiskItemsOfType(riskItemType.Id),
                    editorContent,
                    directiveViewerService,
                    userHostVariableService,
                    SeldavioServices.Get<ILegacyUserDataContainer>().GetLocalReader(),
                    SeldavioServices.Get<ITableOfContentsFacatory>(),
                    uiTranslator,
                    SeldavioServices.Get<IPropertyMetadataResolverManager>(),
                    riskItemDescriptionViewer,
                    SeldavioServices.Get<ISearchTextBoxFactory>(),
                    SeldavioServices.Get<IRiskViewUISettings>(),
                    SeldavioServices.Get<ILicenseSettingsService>());

                tab.Content = content;
                // The same RiskTabContent record is reachable both by type id through riskTabsById
                // and from the tab itself through Tag.
                var riskTabContent = new RiskTabContent(tab, riskItemType, content);
                this.riskTabsById[riskItemType.Id] = riskTabContent;
                tab.Tag = riskTabContent;
                this.riskAssessmentTabControl.Items.Add(tab);
            }

            // The theme's risk item tab style is applied to both the inner risk tab control and
            // the top-level tab control.
            var tabControlStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RiskItemTabControl);
            this.riskAssessmentTabControl.SetStyle(tabControlStyle);
            this.tabControl.SetStyle(tabControlStyle);

            // In manual persistence mode, two save controls are added: a text item in the File
            // menu and an icon button at the front of the menu bar. Both call SavePendingChanges.
            if (editorContent.PersistenceMode == PersistenceModeEnum.Manual)
            {
                this.saveTextMenu = new MenuItem();
                this.SetStyleFromFileMenu(this.saveTextMenu);
                this.mnuFile.Items.Add(this.saveTextMenu);

                this.saveTextMenu.Click += (s, e) => this.SavePendingChanges();

                this.saveIconMenu = new MenuItem
                {
                    Header = string.Empty,
                    MaxWidth = 32,
                    HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center
                };

                // Two images of the same save icon, rendered in a darker and a lighter gray, stand
                // for the enabled and disabled states.
                var saveMenuIconEnabled = new Image()
                {
                    Source = IconResources.GetIcon(IconEnum.Save).GetBitmap(48, WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                    Margin = new System.Windows.Thickness(-2)
                };

                var saveMenuIconDisabled = new Image()
                {
                    Source = IconResources.GetIcon(IconEnum.Save).GetBitmap(48, WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                    Margin = new System.Windows.Thickness(-2)
                };

                // The initial icon follows the current pending change count. From then on it
                // follows IsEnabled, which UpdateSaveMenu sets from that same count.
                this.saveIconMenu.Icon = editorContent.ManualPersistenceQueueCount > 0 ? saveMenuIconEnabled : saveMenuIconDisabled;
                this.saveIconMenu.IsEnabledChanged += (s, e) => this.saveIconMenu.Icon = this.saveIconMenu.IsEnabled ? saveMenuIconEnabled : saveMenuIconDisabled;

                this.saveIconMenu.Click += (s, e) =>
                {
                    this.SavePendingChanges();
                };

                // Inserted at index 0, so the save icon is the first item of the menu bar.
                this.menubar.Items.Insert(0, this.saveIconMenu);
            }

            // Save As is offered only when the editor content allows it.
            if (editorContent.AllowSaveAs)
            {
                this.saveAsMenu = new MenuItem();
                this.SetStyleFromFileMenu(this.saveAsMenu);
                this.mnuFile.Items.Add(this.saveAsMenu);

                this.saveAsMenu.Click += (s, e) => this.SaveAs();
            }

            // Print sends every printout available for this editor content, ordered by SortOrder,
            // in a single call.
            this.printMenu.Click += (s, e) => printoutManager.Print(this.editorContent, printoutManager.GetAvailablePrintouts(this.editorContent).OrderBy(x => x.SortOrder).ToList());

            // An icon-only button on the right menu bar that opens the construction aid window
            // owned by the parent window. Its tooltip is set in SetMenuAndTabCaptionText.
            this.userAidMenu = new MenuItem
            {
                Header = string.Empty,
                MaxWidth = 32,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Icon = new Image
                {
                    Source = IconResources.GetIcon(IconEnum.Information).GetBitmap(48, WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                    Margin = new System.Windows.Thickness(-2)
                },
            };
            this.userAidMenu.Click += (s, e) => this.constructionAidWindowService.Open(this.parentWindow);
            this.menubarright.Items.Add(this.userAidMenu);

            // The sisMenu icon is the first frame of an .ico resource packed in the application
            // assembly. Clicking the item opens sisPopup anchored to this menu item.
            this.sisMenu = new MenuItem
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Icon = new Image
                {
                    Source = new IconBitmapDecoder(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Seldavio;component/Resources/images/sis_icon.ico")).Stream, BitmapCreateOptions.None, BitmapCacheOption.None).Frames[0],
                    Margin = new System.Windows.Thickness(-2)
                },
                MaxWidth = 32,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center
            };
            this.sisMenu.Click += (sender, e) =>
            {
                this.sisPopup.PlacementTarget = this.sisMenu;
                this.sisPopup.IsOpen = true;
            };
            this.menubarright.Items.Add(this.sisMenu);

            var runtimeConfigurationManager = SeldavioServices.Get<IRuntimeConfigurationManager>();
            // The history menu item shows only when the runtime configuration has HISTORYMENU set
            // to true.
            this.mniShowHistory.SetVisibility(runtimeConfigurationManager.ExistsAndIsTrue("HISTORYMENU"));

            // The history info text starts with a small archive icon followed by a translated
            // caption. UpdateLanguage relies on the caption staying the last inline when it swaps
            // the text.
            InlineUIContainer container = new(new Image()
            {
                Source = IconResources.GetIcon(IconEnum.Archive).GetBitmap(16, WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.BLUE)),
                Width = 16,
                Height = 16,
                Margin = new System.Windows.Thickness(0, -10, 5, 0),
                Stretch = Stretch.UniformToFill
            })
            {
                BaselineAlignment = BaselineAlignment.Bottom
            };

            this.infoHistoryText.Cursor = Cursors.Hand;
            this.infoHistoryText.Inlines.Add(container);
            this.infoHistoryText.Inlines.Add(uiTranslator.Translate("Senaste ändringarna i detta dokument¤"));
            // A double click on the info panel toggles a history view in the status bar area. A
            // shown disposable view is disposed and removed; otherwise a new view is created and
            // fixed to half of this control's current height, for example 400 when ActualHeight is
            // 800. A view that is not IDisposable gets replaced by a fresh one on the next double
            // click.
            this.infoPanel.MouseLeftButtonDown += (s, e) =>
                 {
                     if (e.ClickCount == 2)
                     {
                         if (this.statusBarContent.Content is IDisposable disposable)
                         {
                             disposable.Dispose();
                             this.statusBarContent.Content = null;
                         }
                         else
                         {
                             var historyView = SeldavioServices.Get<IHistoryViewerService>().GetViewerControl(editorContent, this);
                             if (historyView is FrameworkElement frameworkElement)
                             {
                                 var height = this.ActualHeight / 2;
                                 frameworkElement.MaxHeight = height;
                                 frameworkElement.MinHeight = height;
                             }

                             this.statusBarContent.Content = historyView;
                         }
                     }
                 };

            // The risk options block binds directly to the document.
            this.mainData.riskOptions.DataContext = this.seldavioDocument;

            this.mniUndo.Icon = new Image
            {
                Source = IconResources.GetIcon(IconEnum.Undo).GetBitmap(48)
            };
            this.mniRedo.Icon = new Image
            {
                Source = IconResources.GetIcon(IconEnum.Redo).GetBitmap(48),
            };

            // The declaration tab is used only when the form manager returns a form for this
            // document. The form's Visible property drives the tab's visibility now and on each
            // later change, and the tab shows a read-write form editor for that form.
            var declarationForm = SeldavioServices.Get<IDeclarationFormManager>().GetDeclarationForm(editorContent.Document);
            if (declarationForm)
            {
                this.tabDeclaration.SetVisibility(declarationForm.Value.Visible);
                this.tabDeclaration.Content = SeldavioServices.Get<IFormEditorControlFactory>()
                                                           .GetFormEditorControl(new FormEditorController(declarationForm.Value, uiTranslator, AccessTypeEnum.ReadWrite))
                                                           .Element;
                declarationForm.Value.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(declarationForm.Value.Visible))
                    {
                        this.tabDeclaration.SetVisibility(declarationForm.Value.Visible);
                    }
                };
            }
            else
            {
                this.tabDeclaration.SetVisibility(false);
            }

            // Any failure while binding the document and running the first visibility, title and
            // language passes is logged as fatal and rethrown, so construction fails.
            try
            {
                // 13.333... is 10 × 96 / 72, ten points expressed in WPF device-independent pixels
                // at 96 per inch.
                this.FontSize = 13.333333333333332;// 10 PT;

                this.DataContext = this.seldavioDocument;
                // From here on, every document property change reruns the undo text capture and
                // UpdateVisibilities.
                this.seldavioDocument.PropertyChanged += this.seldavioDocument_PropertyChanged;
                this.measureTabContent = new MeasureTabContent(this, this.measureCollectionsControl);

                // Checking or unchecking the report, lifting equipment test report or CE sign box
                // reruns UpdateVisibilities, so the matching tab appears or disappears.
                this.mainData.chkReport.Checked += this.WhatToShowChange;
                this.mainData.chkReport.Unchecked += this.WhatToShowChange;

                this.mainData.chkLiftingEquipmentTestReport.Checked += this.WhatToShowChange;
                this.mainData.chkLiftingEquipmentTestReport.Unchecked += this.WhatToShowChange;

                this.mainData.chkCESign.Checked += this.WhatToShowChange;
                this.mainData.chkCESign.Unchecked += this.WhatToShowChange;

                this.mainData.AdaptToScreenViewing();
                this.UpdateTitle();
                this.UpdateLanguage();
                this.UpdateVisibilities();
                // The tab control is hidden here and shown again by UpdateWindowAfterCheck on the
                // next line, which first refreshes the notification panel.
                this.tabControl.Visibility = Visibility.Hidden;
                this.UpdateWindowAfterCheck();
            }
            catch (Exception exception)
            {
                logger.Fatal("An internal error occurred", exception);
                throw;
            }

            // Once the content is built, export availability and save menu state are set from the
            // lock state and the pending change count.
            this.GrayUnGray();

            this.tabMain.IsSelected = true;

            this.GrayUnGray();
            this.UpdateTitle();

            // The theme menu style reaches every menu item in the three menu bars at this point,
            // including the save, user aid and sisMenu items added above. The print and export
            // items are added later and take their look from mnuFile through SetStyleFromFileMenu
            // instead.
            var menuStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MenuItems);

            // Apply menu-style
            foreach (var description in this.menubar.GetAllDescendants().OfType<MenuItem>())
            {
                MenuStyleHelper.SetStyle(description, menuStyle);
            }
            foreach (var menuItem in this.menubarright.GetAllDescendants().OfType<MenuItem>())
            {
                MenuStyleHelper.SetStyle(menuItem, menuStyle);
            }
            foreach (var description in this.emptyMenuBar.GetAllDescendants().OfType<MenuItem>())
            {
                MenuStyleHelper.SetStyle(description, menuStyle);
            }

            this.FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;

            GC.Collect();

            // Each framework element of the finished visual tree is registered with the editor
            // content through VisualElementPropertyEventBinding.
            foreach (FrameworkElement element in this.GetAllDescendants())
            {
                VisualElementPropertyEventBinding.Register(editorContent, element);
            }

            // After a 500 ms sleep on a background thread, the data-to-content lookup handlers are
            // registered on the UI thread. One covers every descendant of mainData, and two late
            // lookups resolve data ids under Signatures and PartRequirements to those controls.
            // Focus requests from undo, redo, Inspect and navigation go through these
            // registrations.
            Async.FireAndForget(
                () =>
                {
                    Thread.Sleep(500);
                    this.dispatcher.Invoke(() =>
                    {
                        dataLookupService.Register(new DataIdHandlingContentForFrameworkElements(this.editorContent.Handle, this.mainData.GetAllDescendants()));
                        dataLookupService.Register(new LateLookupDataToContentFromSubPath(this.editorContent.Handle, DataId.Create("Signatures"), this.mainData.signatures));
                        dataLookupService.Register(new LateLookupDataToContentFromSubPath(this.editorContent.Handle, DataId.Create("PartRequirements"), this.mainData.partRequirements));
                    });
                }, ThreadPriority.Normal);

            this.SetStyleFromFileMenu(this.printMenu);
            this.mnuFile.Items.Add(this.printMenu);

            this.SetStyleFromFileMenu(this.exportMenu);
            this.mnuFile.Items.Add(this.exportMenu);

            // The export submenu is rebuilt each time the File menu opens. It lists the exports
            // available at that moment, ordered by SortOrder, with translated titles.
            this.mnuFile.SubmenuOpened += (sender, args) =>
            {
                this.exportMenu.Items.Clear();
                foreach (var export in exportManager.GetAvailableExports(this.editorContent).OrderBy(x => x.SortOrder))
                {
                    var exportMenu = new MenuItem
                    {
                        Header = export.Title.Translate(uiTranslator),
                    };
                    this.SetStyleFromFileMenu(exportMenu);
                    exportMenu.Click += (b, d) =>
                    {
                        // Pushes pending binding values from the UI into the document first, so an
                        // edit still sitting in a focused field is included in the export.
                        DataBindingUtil.TriggerDataBindingUpdate(this);
                        export.Export();
                    };
                    this.exportMenu.Items.Add(exportMenu);
                }
            };

            // This migration tool item exists only when the runtime configuration enables it. It
            // sets AnswerState to Yes on every question of every risk item in every collection of
            // the document, without asking for confirmation.
            if (runtimeConfigurationManager.Migration2006To2023ToolsEnabled())
            {
                var yesToAll = new MenuItem();
                this.SetStyleFromFileMenu(yesToAll);
                yesToAll.Header = "Migration 2006 to 2023 tool - Say yes to all!";

                yesToAll.Click += (s, e) =>
                {
                    foreach (var riskItemCollection in this.editorContent.Document.RiskItemCollections)
                    {
                        foreach (var riskItem in riskItemCollection.Items)
                        {
                            foreach (var question in riskItem.Questions)
                            {
                                question.AnswerState = AnswerState.Yes;
                            }
                        }
                    }
                };

                this.mnuFile.Items.Add(yesToAll);
            }

            // The scroll area background comes from the theme's default-state colors for main
            // content.
            this.mainContentScroll.Background = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MainContent).ColorMap.Get(WpfControlState.Default).Background.ToBrush();

            // On load, visibilities are recomputed. If the document carries the migration error
            // flag, the error window is scheduled 500 ms later on the UI thread.
            this.Loaded += (s, e) =>
            {
                this.UpdateVisibilities();
                if (this.editorContent.Document.ShowMigrationErrorIssueI365)
                {
                    Async.DoWithDelay(500, () =>
                    {
                        this.dispatcher.Invoke(this.ShowMigrationErrorIssueI365Window);
                    }, priority: ThreadPriority.Normal);
                }
            };
        }

        /// <summary>
        /// Commits the focused element's binding first, so a value still being typed is included,
        /// then flushes the editor content's manual persistence queue. The result arrives in a
        /// callback and is moved to the UI thread.
        /// </summary>
        private void SavePendingChanges()
        {
            if (Keyboard.FocusedElement is FrameworkElement focusedElement)
            {
                focusedElement.UpdateSource();
            }

            this.editorContent.Flush().AddCallback(res =>
            {
                this.dispatcher.Invoke(() =>
                {
                    if (!res)
                    {
                        // Only a failed flush produces a message, showing the result's translated
                        // text. Success is silent, because the title and save menus update through
                        // ManualPersistenceQueueChanged.
                        CeMessageBox.Show(res.Message.Translate(this.uiTranslator));
                    }
                });
            });
        }

        /// <summary>
        /// Like SavePendingChanges, this commits the focused element's binding first. The query
        /// service then runs documentService.SaveAs with the answers it gathers.
        /// </summary>
        private void SaveAs()
        {
            if (Keyboard.FocusedElement is FrameworkElement focusedElement)
            {
                focusedElement.UpdateSource();
            }

            SeldavioServices.Get<IQueryService>()
                         .TryCompleteOperation<IEditorContent>(answers => this.documentService.SaveAs(this.editorContent, answers, true))
                         .AddCallback(res =>
                         {
                             if (res.Success)
                             {
                                 // On success, the editor window swaps this editor content for the
                                 // new one returned by SaveAs. On failure nothing further happens
                                 // here.
                                 SeldavioServices.Get<IEditorWindowService>().ReplaceContent(this.editorContent, res.Value, true);
                             }
                         });
        }

        private void ShowMigrationErrorIssueI365Window()
        {
            // All three conditions are checked again when the delayed call runs. A lock that is
            // unverified at that point, a cleared flag or an empty migration error list keeps the
            // window closed.
            if (this.lockVerificationService.LockVerified && this.editorContent.Document.ShowMigrationErrorIssueI365 && this.editorContent.Document.GetPLrMigrationErrors().Count > 0)
            {
                new PLrMigrationErrorViewerWindow(this.editorContent, uiTranslator, SeldavioServices.Get<IUserHostVariableService>()).Show();
            }
        }

        /// <summary>
        /// Copies margin, padding, font settings and colors from mnuFile, so menu items created in
        /// code look like the File menu.
        /// </summary>
        private void SetStyleFromFileMenu(MenuItem menuItem)
        {
            menuItem.Margin = mnuFile.Margin;
            menuItem.Padding = mnuFile.Padding;
            menuItem.FontFamily = mnuFile.FontFamily;
            menuItem.FontSize = mnuFile.FontSize;
            menuItem.FontStyle = mnuFile.FontStyle;
            menuItem.FontWeight = mnuFile.FontWeight;
            menuItem.Foreground = mnuFile.Foreground;
            menuItem.Background = mnuFile.Background;
        }

        /// <summary>
        /// Appends the rounded-up percentage to the translated status text and clamps the progress
        /// bar to 0–100. For example, 42.1 gives "... 43 %" with the bar at 42.1, and 130 gives
        /// "... 130 %" with a full bar. Without a percentage, the bar is hidden and only the text
        /// shows.
        /// </summary>
        internal void UpdateStatus(IClientStatusInfo statusInfo)
        {
            string text = statusInfo.Text.Translate(this.uiTranslator);
            if (statusInfo.PercentProgress.HasValue)
            {
                double percent = statusInfo.PercentProgress.Value;
                text = text + " " + Math.Ceiling(percent).ToString() + " %";
                this.progressbar.SetVisibility(true);
                this.progressbar.Value = Math.Max(0, Math.Min(percent, 100));
            }
            else
            {
                this.progressbar.SetVisibility(false);
            }

            this.infoTextBlock.Text = text;
        }

        /// <summary>
        /// Passes the current license state to the notification panel. It does nothing when no
        /// license service is registered.
        /// </summary>
        public void UpdateNotificationPanel()
        {
            var licenseService = SeldavioServices.Get<ILicenseService>();
            if (licenseService != null)
            {
                this.notificationPanel.Update(licenseService.GetState());
            }
        }

        /// <summary>
        /// Called at the end of construction to reveal the tab control once the notification panel
        /// and visibilities are up to date.
        /// </summary>
        public void UpdateWindowAfterCheck()
        {
            this.UpdateNotificationPanel();
            this.tabControl.Visibility = Visibility.Visible;
            this.UpdateVisibilities();
        }

        /// <summary>
        /// Runs on every document property change. The undo and redo texts are cached with line
        /// breaks turned into spaces.
        /// </summary>
        private void seldavioDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string redoText = this.editorContent.UndoHandler.GetRedoText().GetValueOrDefault(TString.Empty).Translate(this.uiTranslator).Replace(Environment.NewLine, " ");
            string undoText = this.editorContent.UndoHandler.GetUndoText().GetValueOrDefault(TString.Empty).Translate(this.uiTranslator).Replace(Environment.NewLine, " ");

            if (redoText != this.lastRedoText)
            {
                this.lastRedoText = redoText;
            }

            if (undoText != this.lastUndoText)
            {
                this.lastUndoText = undoText;
            }

            // With null event args, only the visibility update below runs. Changes to
            // Delimitations or Issuer also refresh the export and save states.
            if (e != null)
            {
                if (e.PropertyName == "Delimitations" || e.PropertyName == "Issuer")
                {
                    this.GrayUnGray();
                }
            }

            this.UpdateVisibilities();
        }

        /// <summary>
        /// Export in the measure plan follows the lock verification state, and the save menus
        /// follow the pending change count.
        /// </summary>
        private void GrayUnGray()
        {
            this.measureTabContent.ExportEnabled = this.lockVerificationService.LockVerified;
            this.UpdateSaveMenu();
        }

        /// <summary>
        /// Recomputes which tabs show and whether editing is allowed. SHOWALLTABS in the runtime
        /// configuration forces every conditional tab visible. Risk tabs show for the types the
        /// support manager reports as visible, and become read-only while the lock is unverified.
        /// </summary>
        public void UpdateVisibilities()
        {
            bool showAllTabs = SeldavioServices.Get<IRuntimeConfigurationManager>().ExistsAndIsTrue("SHOWALLTABS");
            bool lockVerified = this.lockVerificationService.LockVerified;
            var visibleTypes = this.riskItemsSchemaUISupportManager.GetVisibleRiskItemTypes(this.schema, this.editorContent).ToHashSet(IdComparer<RiskItemTypeId>.Instance);

            foreach (var riskTab in this.riskTabsById.Values)
            {
                riskTab.TabItem.SetVisibility(showAllTabs || visibleTypes.Contains(riskTab.RiskItemType.Id));
                riskTab.TabContent.IsReadOnly = !lockVerified;
            }

            // The risk assessment and measure plan tabs show only when at least one risk tab is
            // visible. The non-short-circuit | gives the same result as || here.
            bool anyRiskTabVisible = this.riskAssessmentTabControl.Items.OfType<TabItem>().Any(tabItem => tabItem.Visibility == Visibility.Visible);
            this.tabRiskAssessment.SetVisibility(showAllTabs | anyRiskTabVisible);

            // While the lock is unverified, the main data, control report, lifting equipment and
            // CE sign views are disabled.
            this.mainData.IsEnabled = lockVerified;
            this.controlReport.IsEnabled = lockVerified;
            this.liftingEquipment.IsEnabled = lockVerified;
            this.ceSign.IsEnabled = lockVerified;

            // && binds tighter than ||, so the check report shows either with SHOWALLTABS, or when
            // the document asks for a control report and the risk assessment tab is visible. That
            // tab's visibility is set a few lines above, so this line must stay after it.
            this.tabCheckReport.SetVisibility(showAllTabs || this.seldavioDocument.GenerateControlReport && this.tabRiskAssessment.Visibility == Visibility.Visible);

            var selectedRiskItemTypeHandler = SelectedRiskItemTypeHandler.Get(this.editorContent.Document);
            this.tabTestReportLiftingEquipment.SetVisibility(showAllTabs || LiftingEquipmentTestReportControl.ShowedLiftingEquipmentTestReport(this.seldavioDocument, selectedRiskItemTypeHandler));
            this.tabMeasures.SetVisibility(showAllTabs | anyRiskTabVisible);
            // The CE sign tab needs both the document's GenerateCESign flag and CanGenerateCE,
            // unless SHOWALLTABS is set.
            this.tabCEOrMachineMark.SetVisibility(showAllTabs || this.seldavioDocument.GenerateCESign && this.seldavioDocument.CanGenerateCE());

            // A 4.5 border and 7 padding around the content mark the unverified state. Both drop
            // to zero once the lock is verified.
            this.borderContents.BorderThickness = lockVerified ? new Thickness(0) : new Thickness(4.5);
            this.borderContents.Padding = lockVerified ? new Thickness(0) : new Thickness(7);

            this.UpdateTitle();

            // This method runs on every document change, so the handler is removed before it is
            // added, keeping exactly one subscription on the document's selection handler.
            selectedRiskItemTypeHandler.SelectionChanged -= this.SelectedRiskItemTypeHandler_SelectionChanged;
            selectedRiskItemTypeHandler.SelectionChanged += this.SelectedRiskItemTypeHandler_SelectionChanged;
            // The limited mode notice is shown only while the lock is unverified.
            this.notificationPanel.btLimitedModeNotice.Visibility = this.lockVerificationService.LockVerified ? Visibility.Collapsed : Visibility.Visible;
            this.UpdateNotificationPanel();
        }

        /// <summary>
        /// When the selected risk item types change, the measure plan items are refreshed through
        /// the concrete EditorContent, since IEditorContent does not expose that refresh.
        /// </summary>
        private void SelectedRiskItemTypeHandler_SelectionChanged(object sender, EventArgs e)
        {
            ReflectionUtil.EnsureSpecificImplementation<EditorContent, IEditorContent>(this.editorContent).RefreshMeasurePlanItems();
        }

        private void WhatToShowChange(object sender, RoutedEventArgs e)
        {
            this.UpdateVisibilities();
        }

        /// <summary>
        /// Each top-level tab change refreshes the export and save states. Choosing the measure
        /// plan tab builds it on the first visit and refreshes its measures afterwards.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.GrayUnGray();
            if (this.tabControl.SelectedItem == this.tabMeasures)
            {
                this.measureTabContent.Show();
            }
        }

        /// <summary>
        /// Opens the user data list editor owned by the parent window. The same call is bound to
        /// Ctrl+Shift+L in Window_PreviewKeyDown.
        /// </summary>
        private void mniLists_Click(object sender, RoutedEventArgs e)
        {
            SeldavioServices.Get<IUserDataEditor>().OpenEditUserData(false, this.parentWindow);
        }

        private void UpdateTitle()
        {
            var window = this.parentWindow;
            if (window != null)
            {
                string title = ApplicationConstants.APPLICATION_NAME + " - " + this.editorContent.Handle.FriendlyName;
                if (this.editorContent.ManualPersistenceQueueCount > 0)
                {
                    title += " *";
                }

                window.Title = title;
            }
        }

        /// <summary>
        /// Opens the history viewer on the editor's document history.
        /// </summary>
        private void mnimniShowHistory_Click(object sender, RoutedEventArgs e)
        {
            SeldavioServices.Get<IHistoryViewerService>().OpenViewer(this.editorContent.DocumentHistory);
        }

        /// <summary>
        /// Runs when the Edit menu opens. Undo and redo are enabled when the undo handler can
        /// describe a next step, but their headers stay fixed translated captions rather than that
        /// description. The reset item captions are refreshed here as well.
        /// </summary>
        private void UpdateUndoRedoText()
        {
            var undoText = this.editorContent.UndoHandler.GetUndoText();
            this.mniUndo.IsEnabled = undoText.Success;
            this.mniUndo.Header = "Ångra¤".ToTranslatable().Translate(this.uiTranslator);

            var redoText = this.editorContent.UndoHandler.GetRedoText();
            this.mniRedo.IsEnabled = redoText.Success;
            this.mniRedo.Header = "Gör om¤".ToTranslatable().Translate(this.uiTranslator);

            this.mniResetRisk.Header = "Nollställ risktal¤".ToTranslatable().Translate(this.uiTranslator);
            this.mniResetMeasures.Header = "Nollställ åtgärdsplan¤".ToTranslatable().Translate(this.uiTranslator);
        }

        /// <summary>
        /// Retranslates menu headers, tooltips and the btSISSubscription and btSISStandards
        /// captions. Of the top-level tabs, only those with a registered CeTabHeader are updated
        /// here; the risk tabs live in the inner tab control and are handled in UpdateLanguage.
        /// </summary>
        private void SetMenuAndTabCaptionText()
        {
            this.mnuFile.Header = this.uiTranslator.Translate("Arkiv¤");
            this.mnuView.Header = this.uiTranslator.Translate("Visa¤");
            this.mnuEdit.Header = this.uiTranslator.Translate("Redigera¤");
            this.mniIncreaseTextSize.Header = this.uiTranslator.Translate("Öka textstorlek¤");
            this.mniDecreaseTextSize.Header = this.uiTranslator.Translate("Minska textstorlek¤");
            this.mniShowImageDropzone.Header = this.uiTranslator.Translate("Visualiserad bildyta¤");
            this.mnuLanguage.Header = this.uiTranslator.Translate("Språk¤");
            this.mniLangToggle.Header = this.uiTranslator.Translate("Växla till föregående språk¤");
            this.userAidMenu.SetToolTip(this.uiTranslator.Translate("Användarstöd¤"));
            this.sisMenu.SetToolTip(this.uiTranslator.Translate("SIS - Svenska institutet för standarder¤"));
            this.btSISSubscription.Content = this.uiTranslator.Translate("SIS Abonnemang¤");
            this.btSISStandards.Content = this.uiTranslator.Translate("SIS Standarder¤");
            this.mnuTools.Header = this.uiTranslator.Translate("Verktyg¤");
            this.mniConstructionAid.Header = this.uiTranslator.Translate("Användarstöd¤");
            this.mniLists.Header = this.uiTranslator.Translate("Listor¤") + "...";

            foreach (var tabItem in this.tabControl.Items.OfType<TabItem>())
            {
                if (this.headersByTabItem.TryGetValue(tabItem, out var header))
                {
                    header.UpdateText(this.uiTranslator);
                }
            }
        }

        /// <summary>
        /// Applies the current translator language to this view and every child view. It returns at
        /// once when that language was already applied. The wait cursor is reset in the finally
        /// block even if a child update throws.
        /// </summary>
        public void UpdateLanguage()
        {
            LanguageEnum language = this.uiTranslator.Language;
            if (this.lastUpdatedLanguage.HasValue && this.lastUpdatedLanguage.Value == language)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                this.lastUpdatedLanguage = language;
                // Only the menu item of the current language gets a check mark.
                foreach (KeyValuePair<LanguageEnum, MenuItem> item in this.changeLangMenus)
                {
                    item.Value.IsChecked = language == item.Key;
                }

                this.printMenu.Header = this.uiTranslator.Translate("Skriv ut¤åtgärd för att skriva ut på papper") + "...";
                this.exportMenu.Header = this.uiTranslator.Translate("Exportera¤") + "...";
                // The save menus are absent outside manual persistence mode or without Save As,
                // hence the null checks.
                if (this.saveTextMenu != null)
                {
                    this.saveTextMenu.Header = this.uiTranslator.Translate("Spara¤");
                }

                if (this.saveAsMenu != null)
                {
                    this.saveAsMenu.Header = this.uiTranslator.Translate("Spara som¤") + "...";
                }

                this.SetMenuAndTabCaptionText();
                this.UpdateNotificationPanel();

                // Risk tab headers are the CeTabHeader objects created in the constructor and
                // retranslate themselves. The upper-cased type name is used only for any other
                // kind of header.
                foreach (var riskTab in this.riskTabsById.Values)
                {
                    string name = riskTab.RiskItemType.Name.Translate(this.uiTranslator).ToUpper();
                    if (riskTab.TabItem.Header is CeTabHeader tabHeader)
                    {
                        tabHeader.UpdateText(this.uiTranslator);
                    }
                    else
                    {
                        riskTab.TabItem.Header = name;
                    }

                    riskTab.TabContent.UpdateLanguage();
                }

                this.mainData.UpdateLanguage();
                this.controlReport.UpdateLanguage();
                this.liftingEquipment.UpdateLanguage();
                this.ceSign.UpdateLanguage();
                this.measureTabContent.UpdateLanguage();

                // Removes the previous caption, which must be the last inline after the icon, and
                // adds the caption in the new language.
                this.infoHistoryText.Inlines.Remove(this.infoHistoryText.Inlines.LastInline);
                this.infoHistoryText.Inlines.Add(this.uiTranslator.Translate("Senaste ändringarna i detta dokument¤"));
                this.txtSISDiscount.Text = this.uiTranslator.Translate("Ange kod SELDAVIO i kassan för 10% rabatt på standarder¤");
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Reloads every risk tab's content. It is called after the drop zone setting changes.
        /// </summary>
        public void ReloadRiskTabContent()
        {
            foreach (var riskTab in this.riskTabsById.Values)
            {
                riskTab.TabContent.ReloadContent();
            }
        }

        /// <summary>
        /// Pushes pending UI edits into the document before toggling to the previous language, then
        /// refreshes the export and save states. Bound to Ctrl+L.
        /// </summary>
        private void mniLangToggle_Click(object sender, RoutedEventArgs e)
        {
            DataBindingUtil.TriggerDataBindingUpdate(this);
            SeldavioServices.Get<IUserLanguagePreferences>().ToggleWithPrevious();
            this.GrayUnGray();
        }

        /// <summary>
        /// After a Yes in the warning dialog, a new RiskAssessment is built for each risk source of
        /// every risk item. It is passed with the before and the after assessment to
        /// CopyPropertiesFrom, limited to IRiskAssessment properties. Cancel changes nothing.
        /// </summary>
        private void mniResetRisk_Click(object sender, RoutedEventArgs e)
        {
            this.dispatcher.Invoke(() =>
            {
                var translator = SeldavioServices.Get<IUITranslator>();
                if (CeMessageBox.ShowYesCancel("Är du säker på att du vill nollställa samtliga satta risktal i detta dokument?¤".ToTranslatable(), "Ja¤".ToTranslatable(), translator, IconEnum.Warning) == CeMessageBox.MessageBoxResult.Yes)
                {
                    foreach (var riskItemCollection in this.editorContent.Document.RiskItemCollections)
                    {
                        foreach (var riskItem in riskItemCollection.Items)
                        {
                            foreach (var riskSource in riskItem.RiskSources)
                            {
                                var emptyAssessment = new RiskAssessment();
                                ReflectionUtil.CopyPropertiesFrom<IRiskAssessment>(riskSource.AfterAssessment, emptyAssessment);
                                ReflectionUtil.CopyPropertiesFrom<IRiskAssessment>(riskSource.BeforeAssessment, emptyAssessment);
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// After confirmation, every measure of every risk source has its signature, dates, text,
        /// notes and responsible emptied, IsDecided cleared and all images removed.
        /// </summary>
        private void mniResetMeasures_Click(object sender, RoutedEventArgs e)
        {
            this.dispatcher.Invoke(() =>
            {
                var translator = SeldavioServices.Get<IUITranslator>();
                if (CeMessageBox.ShowYesCancel("Är du säker på att du vill nollställa åtgärdsplanens alla åtgärder i detta dokument?¤".ToTranslatable(), "Ja¤".ToTranslatable(), translator, IconEnum.Warning) == CeMessageBox.MessageBoxResult.Yes)
                {
                    foreach (var riskItemCollection in this.editorContent.Document.RiskItemCollections)
                    {
                        foreach (var riskItem in riskItemCollection.Items)
                        {
                            foreach (var riskSource in riskItem.RiskSources)
                            {
                                foreach (var measure in riskSource.Measures)
                                {
                                    measure.Signature = string.Empty;
                                    measure.DecidedDate = string.Empty;
                                    measure.IsDecided = false;
                                    measure.MeasureText = string.Empty;
                                    measure.Notes = string.Empty;
                                    measure.Responsible = string.Empty;
                                    measure.InspectionDate = string.Empty;
                                    // Iterates a copy of the image list, so removing items from
                                    // the live collection does not disturb the enumeration.
                                    foreach (var image in measure.Images.ToList())
                                    {
                                        measure.Images.Remove(image);
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Switches only when the preferred language differs or forceUpdate is set. Bindings are
        /// pushed first so no edit is lost, then the preference is stored and the view
        /// retranslated. The check marks are synced afterwards from the translator's actual
        /// language, whether or not a switch happened.
        /// </summary>
        private void SwitchToLanguage(LanguageEnum lang, bool forceUpdate, bool allowDialog)
        {
            var languagePreferences = SeldavioServices.Get<IUserLanguagePreferences>();
            // | evaluates both sides, and with forceUpdate true the switch always runs.
            if (!(languagePreferences.GetLanguage() == lang) | forceUpdate)
            {
                DataBindingUtil.TriggerDataBindingUpdate(this);
                languagePreferences.SetLanguage(lang);
                this.UpdateLanguage();
                this.GrayUnGray();
            }

            LanguageEnum currentLanguage = SeldavioServices.Get<IUITranslator>().Language;
            foreach (KeyValuePair<LanguageEnum, MenuItem> item in this.changeLangMenus)
            {
                item.Value.IsChecked = currentLanguage == item.Key;
            }
        }

        /// <summary>
        /// Finds the language whose menu item raised the click, comparing by reference, and forces
        /// a switch to it. A sender that matches no item does nothing.
        /// </summary>
        private void btLang_Click(object sender, RoutedEventArgs e)
        {
            foreach (KeyValuePair<LanguageEnum, MenuItem> item in this.changeLangMenus)
            {
                if (item.Value == sender)
                {
                    this.SwitchToLanguage(item.Key, true, true);
                    return;
                }
            }
        }

        private void mniConstructionAid_Click(object sender, RoutedEventArgs e)
        {
            this.constructionAidWindowService.Open(this.parentWindow);
        }

        /// <summary>
        /// Handles window-level shortcuts for screenshot, language toggle, user data lists,
        /// construction aid, text size and scale reset. Plus and minus are accepted from both the
        /// main keyboard and the numeric keypad.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool shift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool alt = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
            bool ctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            bool plus = e.Key == Key.OemPlus || e.Key == Key.Add;
            bool minus = e.Key == Key.OemMinus || e.Key == Key.Subtract;

            // The screenshot branch does not return, but no later branch matches B, so handling
            // ends here all the same.
            if (e.Key == Key.B && ctrl && shift)
            {
                this.MakeScreenshot(this.uiTranslator);
                e.Handled = true;
            }

            // Ctrl+L without Shift is tested before Ctrl+Shift+L. The handlers called with null
            // arguments do not read them.
            if (e.Key == Key.L && ctrl && !shift)
            {
                this.mniLangToggle_Click(sender, null!);
                e.Handled = true;
                return;
            }

            // Ctrl+D ignores Shift and Alt, so Ctrl+Shift+D and Ctrl+Alt+D also open the
            // construction aid.
            if (e.Key == Key.D && ctrl)
            {
                this.mniConstructionAid_Click(null!, null!);
                e.Handled = true;
                return;
            }

            if (e.Key == Key.L && ctrl && shift)
            {
                SeldavioServices.Get<IUserDataEditor>().OpenEditUserData(false, this.parentWindow);
                e.Handled = true;
                return;
            }

            // Each press changes the scale by one step through the scale transform service.
            // Holding Shift or Alt disables the shortcut.
            if (plus && ctrl && !shift && !alt)
            {
                this.mniIncreaseTextSize_Click(sender, null!);
                e.Handled = true;
                return;
            }

            if (minus && ctrl && !shift && !alt)
            {
                this.mniDecreaseTextSize_Click(sender, null!);
                e.Handled = true;
                return;
            }

            // Ctrl+0 resets the scale. It is checked last and reached only when no earlier
            // shortcut returned.
            if (e.Key == Key.D0 && ctrl && !shift && !alt)
            {
                e.Handled = true;
                SeldavioServices.Get<IScaleTransformService>().Reset();
            }
        }

        /// <summary>
        /// When the risk assessment tab is brought into view with no inner tab selected, or with a
        /// hidden inner tab selected, the first visible risk tab is selected instead. If none is
        /// visible, the selection stays empty.
        /// </summary>
        private void tabRiskAssessment_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            var selectedTab = this.riskAssessmentTabControl.SelectedItem as TabItem;
            // && binds tighter than ||, and a null SelectedItem short-circuits the test, so the
            // null-forgiving access runs only when something is selected.
            if (this.riskAssessmentTabControl.SelectedItem == null || selectedTab!.IsSelected && selectedTab.Visibility != Visibility.Visible)
            {
                this.riskAssessmentTabControl.SelectedItem = null;
                foreach (var tabItem in this.riskAssessmentTabControl.Items.OfType<TabItem>())
                {
                    if (tabItem.Visibility == Visibility.Visible)
                    {
                        this.riskAssessmentTabControl.SelectedItem = tabItem;
                        return;
                    }
                }
            }
        }

        private void mniIncreaseTextSize_Click(object sender, RoutedEventArgs e)
        {
            SeldavioServices.Get<IScaleTransformService>().Increase(1);
        }

        private void mniDecreaseTextSize_Click(object sender, RoutedEventArgs e)
        {
            SeldavioServices.Get<IScaleTransformService>().Decrease(1);
        }

        /// <summary>
        /// Flips the stored drop zone setting, where a missing value counts as true so the first
        /// click stores false. It then reloads the measure plan, main data, lifting equipment and
        /// risk tabs so they redraw with the new setting.
        /// </summary>
        private void mniShowImageDropzone_Click(object sender, RoutedEventArgs e)
        {
            bool showDropzone = this.settingsDataService.GetObject<bool>(SHOWDROPZONESETTING).GetValueOrDefault(true);
            this.settingsDataService.SetObject(SHOWDROPZONESETTING, !showDropzone);
            this.measureTabContent.Reload();
            this.mainData.Reload();
            this.liftingEquipment.Reload();
            this.ReloadRiskTabContent();
        }

        private void mniUndo_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = this.Undo();
        }

        private void mniRedo_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = this.Redo();
        }

        private void mnuEditOpening(object sender, RoutedEventArgs e)
        {
            this.UpdateUndoRedoText();
        }

        /// <summary>
        /// The undo and redo commands are enabled from the undo handler's stack counts.
        /// </summary>
        private void CommandBinding_CanUndo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.editorContent.UndoHandler.UndoStackCount > 0;
        }

        private void CommandBinding_CanRedo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.editorContent.UndoHandler.RedoStackCount > 0;
        }

        private void OnUndo(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = this.Undo();
        }

        /// <summary>
        /// The undo description is read before undoing, because afterwards the handler would
        /// describe a different step. Returns false when nothing was undone.
        /// </summary>
        private bool Undo()
        {
            var undoText = this.editorContent.UndoHandler.GetUndoText();
            if (this.editorContent.UndoHandler.Undo(out IReadOnlyList<DataValue> changedValues))
            {
                if (undoText.Success)
                {
                    // ARG0 in the status text is filled with the step description, and the message
                    // shows for 3000 ms.
                    this.clientStatusService.SetStatus(new ShortLivedStatusUpdate("\"[ARG0]\" ångrades¤".ToTranslatable(undoText.Value), this.editorContent.Handle, 3000));
                }

                this.MoveFocusToLastInValueList(changedValues);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Focuses the control of the last changed data id through the lookup service. An empty
        /// list leaves focus where it is.
        /// </summary>
        private void MoveFocusToLastInValueList(IReadOnlyList<DataValue> values)
        {
            if (values.Count > 0)
            {
                this.dataLookupService.SetFocus(this.editorContent.Handle, values.Last().Id);
            }
        }

        private void OnRedo(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = this.Redo();
        }

        /// <summary>
        /// Mirrors Undo. The redo description is captured first, shown for 3000 ms after a
        /// successful redo, and focus follows the last changed value.
        /// </summary>
        private bool Redo()
        {
            var redoText = this.editorContent.UndoHandler.GetRedoText();
            if (this.editorContent.UndoHandler.Redo(out IReadOnlyList<DataValue> changedValues))
            {
                if (redoText.Success)
                {
                    this.clientStatusService.SetStatus(new ShortLivedStatusUpdate("\"[ARG0]\" gjordes om¤".ToTranslatable(redoText.Value), this.editorContent.Handle, 3000));
                }

                this.MoveFocusToLastInValueList(changedValues);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every CanExecute query refreshes the export and save states. Print is marked handled
        /// with CanExecute left at its default of false, so the print command is reported
        /// unavailable from here. Open is reported executable with Handled left false, so routing
        /// continues.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            this.GrayUnGray();
            if (e.Command == ApplicationCommands.Print)
            {
                e.Handled = true;
                return;
            }

            if (e.Command == ApplicationCommands.Open)
            {
                e.CanExecute = true;
                e.Handled = false;
            }
        }

        /// <summary>
        /// Starts the given address through Process.Start and shows the message of any exception in
        /// a message box instead of letting it propagate.
        /// </summary>
        private static void NavigateToUrl(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception exception)
            {
                CeMessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Opens a fixed web address through NavigateToUrl; the standards button below does the
        /// same with a different address.
        /// </summary>
        private void BtSISSubscription_Click(object sender, RoutedEventArgs e)
        {
            NavigateToUrl("https://www.sis.se/abonnemang/");
        }

        private void BtSISStandards_Click(object sender, RoutedEventArgs e)
        {
            NavigateToUrl("https://www.sis.se/standarder/");
        }

        /// <summary>
        /// Disposes the status bar history view if one is shown and clears the slot.
        /// </summary>
        internal void Unregister()
        {
            if (this.statusBarContent.Content is IDisposable disposable)
            {
                disposable.Dispose();
                this.statusBarContent.Content = null;
            }
        }

        /// <summary>
        /// Focuses the control bound to the last change of the inspected transaction. A null or
        /// empty transaction does nothing. When no control takes the focus, a 1000 ms status
        /// message says the content was not found.
        /// </summary>
        void IDocumentViewerCallback.Inspect(IDataTransaction transaction)
        {
            if (transaction != null
                && !CollectionUtil.IsNullOrEmpty(transaction.Changes)
                && !this.dataLookupService.SetFocus(this.editorContent.Handle, transaction.Changes.Last().Id))
            {
                this.clientStatusService.SetStatus(new ShortLivedStatusUpdate("Kan inte hitta efterfrågat innehåll¤".ToTranslatable(), this.editorContent.Handle, 1000));
            }
        }

        /// <summary>
        /// The save menu state and the title both read ManualPersistenceQueueCount from the editor
        /// content themselves.
        /// </summary>
        void IManualPersistenceQueueChangeCallback.ManualPersistenceQueueChanged(int queuedChanges)
        {
            this.UpdateSaveMenu();
            this.UpdateTitle();
        }

        /// <summary>
        /// The save items are enabled only while changes wait in the manual queue. Outside manual
        /// mode both fields are null and nothing is set.
        /// </summary>
        private void UpdateSaveMenu()
        {
            bool hasPendingChanges = this.editorContent.ManualPersistenceQueueCount > 0;
            if (this.saveTextMenu != null)
            {
                this.saveTextMenu.IsEnabled = hasPendingChanges;
            }

            if (this.saveIconMenu != null)
            {
                this.saveIconMenu.IsEnabled = hasPendingChanges;
            }
        }

        /// <summary>
        /// Stores the selected top-level tab index as the four bytes from BitConverter, in the
        /// machine's byte order: index 2 becomes 02 00 00 00 on little-endian hardware. The UI
        /// state of the selected tab's content follows, when that content is a framework element.
        /// </summary>
        public IReadOnlyList<ControlUIState> GetControlUIState()
        {
            var states = new List<ControlUIState>
            {
                new ControlUIState(UI_STATE_KEY_TAB_INDEX, BitConverter.GetBytes(this.tabControl.SelectedIndex))
            };

            if (this.tabControl.SelectedItem is TabItem tabItem && tabItem.Content is FrameworkElement content)
            {
                states.AddRange(content.GetChildUIState());
            }

            return states;
        }

        /// <summary>
        /// Reads the index back from the first four bytes of the stored state, then lets child
        /// controls restore their own entries. A missing key leaves the tab selection unchanged.
        /// </summary>
        public void RestoreState(IControlUIStateContainer stateContainer)
        {
            if (stateContainer.TryGetUIState(UI_STATE_KEY_TAB_INDEX, out var tabIndexState))
            {
                this.tabControl.SelectedIndex = BitConverter.ToInt32(tabIndexState.StateData, 0);
            }

            this.RestoreStateToChildren(stateContainer);
        }

        /// <summary>
        /// Searches only the risk item types currently visible, or all of them with SHOWALLTABS,
        /// for the schema item with the given id. The result fails when no searched type contains
        /// the id or when the matching type has no tab. A loaded tab gets focus at once. Otherwise
        /// a wait cursor shows, the content loads, focus follows 100 ms later, and the cursor
        /// clears 500 ms after the result completes.
        /// </summary>
        IDeferred<OperationResult> IRiskItemViewer.NavigateToRiskItem(SchemaRiskItemId schemaRiskItemId)
        {
            var result = new Deferred<OperationResult>();
            bool showAllTabs = SeldavioServices.Get<IRuntimeConfigurationManager>().ExistsAndIsTrue("SHOWALLTABS");
            var visibleTypes = this.riskItemsSchemaUISupportManager.GetVisibleRiskItemTypes(this.schema, this.editorContent).ToHashSet(IdComparer<RiskItemTypeId>.Instance);

            // Completes the result with success after requesting focus, whatever that request
            // returns.
            void SetFocus()
            {
                SeldavioServices.Get<IWpfDataToContentLookupService>().SetFocus(this.editorContent.Handle, schemaRiskItemId);
                result.Complete(OperationResult.Success);
            }

            foreach (var riskItemType in this.schema.RiskItemTypes.Where(x => showAllTabs || visibleTypes.Contains(x.Id)))
            {
                foreach (var schemaRiskItem in this.schema.GetRiskSchemaOfType(riskItemType.Id).RiskItems)
                {
                    if (schemaRiskItem.Id == schemaRiskItemId)
                    {
                        this.dispatcher.Invoke(() =>
                        {
                            if (this.riskTabsById.TryGetValue(riskItemType.Id, out var riskTab))
                            {
                                if (!riskTab.TabContent.ContentLoaded)
                                {
                                    Mouse.OverrideCursor = Cursors.Wait;
                                    result.AddFinal(() =>
                                    {
                                        Async.DoWithDelay(500, () =>
                                        {
                                            this.dispatcher.Invoke(() =>
                                            {
                                                Mouse.OverrideCursor = null;
                                            });
                                        }, ThreadPriority.Normal);
                                    });
                                    riskTab.TabContent.EnsureLoaded();
                                    Async.DoWithDelay(100, () =>
                                    {
                                        this.dispatcher.Invoke(SetFocus);
                                    }, ThreadPriority.Normal);
                                    return;
                                }

                                SetFocus();
                                return;
                            }

                            result.Complete(OperationResult.GetFail("Kan inte hitta efterfrågat innehåll¤".ToTranslatable()));
                        });
                        // Returns at the first matching schema item. The result may complete
                        // later, after the tab content has loaded.
                        return result;
                    }
                }
            }

            result.Complete(OperationResult.GetFail("Kan inte hitta efterfrågat innehåll¤".ToTranslatable()));
            return result;
        }

        /// <summary>
        /// Bundles a risk tab with its type and content view, and passes the type's directive
        /// reference type on for tab formatting.
        /// </summary>
        private sealed record RiskTabContent(TabItem TabItem, IRiskItemType RiskItemType, RiskItemTabContent TabContent)
            : IDirectiveTypeForTabFormatting
        {
            public DirectiveReferenceType DirectiveReferenceType => this.RiskItemType.DirectiveReferenceType;
        }

        /// <summary>
        /// Builds the measure plan control lazily. Show builds it on the first call and only
        /// refreshes measures afterwards, while Reload rebuilds it every time. UpdateLanguage and
        /// the ExportEnabled setter touch the control only after Show has loaded it. Each build
        /// runs 10 ms later on the UI thread.
        /// </summary>
        private sealed class MeasureTabContent
        {
            private readonly MainContent parent;
            private readonly MeasuresPlanControl measuresPlanControl;
            /// <summary>
            /// Set by Show before the delayed build. A second Show during that delay therefore
            /// calls UpdateMeasures instead of scheduling another build.
            /// </summary>
            private bool loaded;
            /// <summary>
            /// Remembered while the control is not yet built, and applied to its export button when
            /// the build runs.
            /// </summary>
            private bool exportEnabled;

            public MeasureTabContent(MainContent parent, MeasuresPlanControl measuresPlanControl)
            {
                this.parent = parent;
                this.measuresPlanControl = measuresPlanControl;
                this.exportEnabled = true;
            }

            public void Show()
            {
                if (!this.loaded)
                {
                    this.loaded = true;
                    Async.DoWithDelay(10, () =>
                    {
                        this.parent.dispatcher.Invoke(() =>
                        {
                            // The control receives the schema, the measure plan risk sources from
                            // the document service, the document as machine info context and the
                            // current export state. It is then retranslated and its measures
                            // refreshed.
                            this.measuresPlanControl.schema = this.parent.schema;
                            IObservableCollection<IMeasurePlanItem> measureRiskSources = this.parent.documentService.GetMeasurePlanRiskSources(this.parent.editorContent);
                            this.measuresPlanControl.SetRiskSources(measureRiskSources, this.parent.editorContent);

                            this.measuresPlanControl.machineInfo.DataContext = this.parent.seldavioDocument;

                            this.measuresPlanControl.btExport.IsEnabled = this.exportEnabled;

                            this.measuresPlanControl.UpdateLanguage();
                            this.measuresPlanControl.UpdateMeasures();
                        });
                    }, ThreadPriority.Normal);
                }
                else
                {
                    this.measuresPlanControl.UpdateMeasures();
                }
            }

            /// <summary>
            /// Repeats the same build as the first Show, so the measure plan picks up changed
            /// settings. It does not set loaded, so on its own it does not turn on the language and
            /// export updates.
            /// </summary>
            public void Reload()
            {
                Async.DoWithDelay(10, () =>
                {
                    this.parent.dispatcher.Invoke(() =>
                    {
                        this.measuresPlanControl.schema = this.parent.schema;
                        IObservableCollection<IMeasurePlanItem> measureRiskSources = this.parent.documentService.GetMeasurePlanRiskSources(this.parent.editorContent);
                        this.measuresPlanControl.SetRiskSources(measureRiskSources, this.parent.editorContent);

                        this.measuresPlanControl.machineInfo.DataContext = this.parent.seldavioDocument;

                        this.measuresPlanControl.btExport.IsEnabled = this.exportEnabled;

                        this.measuresPlanControl.UpdateLanguage();
                        this.measuresPlanControl.UpdateMeasures();
                    });
                }, ThreadPriority.Normal);
            }

            public void UpdateLanguage()
            {
                if (this.loaded)
                {
                    this.measuresPlanControl.UpdateLanguage();
                }
            }

            /// <summary>
            /// The setter always stores the value. The export button receives it at once only when
            /// the control has loaded; otherwise it is applied on the next build.
            /// </summary>
            public bool ExportEnabled
            {
                get
                {
                    return this.exportEnabled;
                }

                set
                {
                    this.exportEnabled = value;
                    if (this.loaded)
                    {
                        this.measuresPlanControl.btExport.IsEnabled = this.exportEnabled;
                    }
                }
            }
        }
    }
}
