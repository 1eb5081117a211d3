/*
 * Builds the WPF editor for one risk item, with a one-row collapsed summary and a full expanded
 * view, and switches between them whenever the controller's ExpandState changes. The factory takes
 * each injected service's Instance when Create runs, constructs RiskItemEditor and registers the
 * editor for lookups by the risk item's schema id. ExpandedContent builds a question table whose
 * radio buttons write answers into each IQuestion and follow that question's PropertyChanged
 * events back. It also lays out alert-flag toggles, a notes box, a link panel and a list of
 * risk-source editors that is kept in step with the RiskSources collection. Editing starts locked,
 * and the IsReadOnly setter enables or disables every control kept in lockableControls.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization.Tools;
using Seldavio.Licensing;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Clipboarding;
using Seldavio.UI.Wpf.Clipboarding.CopyData;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Imaging.ImageBar;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.UserFunctions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Seldavio.Risks.Editor
{
    /// <summary>
    /// Creates one RiskItemEditor per Create call from a fixed set of injected service wrappers,
    /// each of which is read through its Instance property only at creation time.
    /// </summary>
    [AutoRegister]
    public sealed class RiskItemEditorFactory : IRiskItemEditorFactory
    {
        #region Fields

        private readonly IC<IUITranslator> translator;
        private readonly IC<IWpfDataToContentLookupService> dataLookupService;
        private readonly IC<IImageBarFactory> imageBarFactory;
        private readonly IC<IRiskMeasureEditorFactory> riskMeasureEditorFactory;
        private readonly IC<IRiskSourceEditorFactory> riskSourceEditorFactory;
        private readonly IC<IWpfContextMenuService<UserDataLink>> wpfContextMenuService;
        private readonly IC<IContextMenuLinkSourceFactory> contextMenuLinkSourceFactory;
        /// <summary>
        /// Read only in Create, to register the schema-id handler, while dataLookupService is
        /// handed to the editor and its expanded content for their own registrations.
        /// </summary>
        private readonly IC<IWpfDataToContentLookupService> contentLookupService;
        private readonly IC<IRiskItemContextItemService> contextMenuService;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the wrappers, so no service Instance is touched until Create runs.
        /// </summary>
        public RiskItemEditorFactory(IC<IUITranslator> translator, IC<IWpfDataToContentLookupService> dataLookupService, IC<IImageBarFactory> imageBarFactory, IC<IRiskMeasureEditorFactory> riskMeasureEditorFactory, IC<IRiskSourceEditorFactory> riskSourceEditorFactory, IC<IWpfContextMenuService<UserDataLink>> wpfContextMenuService, IC<IContextMenuLinkSourceFactory> contextMenuLinkSourceFactory, IC<IWpfDataToContentLookupService> contentLookupService, IC<IRiskItemContextItemService> contextMenuService)
        {
            this.translator = translator;
            this.dataLookupService = dataLookupService;
            this.imageBarFactory = imageBarFactory;
            this.riskMeasureEditorFactory = riskMeasureEditorFactory;
            this.riskSourceEditorFactory = riskSourceEditorFactory;
            this.wpfContextMenuService = wpfContextMenuService;
            this.contextMenuLinkSourceFactory = contextMenuLinkSourceFactory;
            this.contentLookupService = contentLookupService;
            this.contextMenuService = contextMenuService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the editor first, because the schema-id handler needs the finished editor as the
        /// element it resolves to. Each call adds another registration to the lookup service.
        /// </summary>
        IRiskItemEditor IRiskItemEditorFactory.Create(IRiskItemEditorController controller)
        {
            var editor = new RiskItemEditor(controller, translator.Instance, dataLookupService.Instance, imageBarFactory.Instance, riskMeasureEditorFactory.Instance, riskSourceEditorFactory.Instance, wpfContextMenuService.Instance, contextMenuLinkSourceFactory.Instance, contextMenuService.Instance);

            var lookupService = contentLookupService.Instance;
            // Ties the risk item's schema id, compared through IdComparer, to this editor, so a
            // lookup by that id in the controller's document resolves to this editor.
            var riskItemIdHandler = new DataToSingleElementContent<SchemaRiskItemId>(controller.DocumentHandle, editor, controller.RiskItem.SchemaItem.Id, IdComparer<SchemaRiskItemId>.Instance);
            lookupService.Register(riskItemIdHandler);
            return editor;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Stacks a collapsed summary row and an ExpandedContent in one StackPanel and keeps
        /// exactly one of them visible, chosen from controller.ExpandState. Its own ExpandState and
        /// IsReadOnly properties forward to the controller and to the expanded content.
        /// </summary>
        private sealed class RiskItemEditor : ContentControl, IRiskItemEditor, ITranslatableContent, IDisposable, IExpandable, System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// Always the Border built in the constructor; UpdateHeaderColorState casts it back to
            /// Border to recolour it.
            /// </summary>
            private readonly FrameworkElement collapsedContent;
            private readonly ExpandedContent expandedContent;

            private readonly CeTextBlock collapsedHeader;
            private readonly IRiskItemEditorController controller;
            private readonly IUITranslator translator;
            private readonly IWpfDataToContentLookupService dataLookupService;
            private readonly IImageBarFactory imageBarFactory;

            private readonly IRiskMeasureEditorFactory riskMeasureEditorFactory;
            private readonly IRiskSourceEditorFactory riskSourceEditorFactory;
            private readonly IWpfContextMenuService<UserDataLink> wpfContextMenuService;
            private readonly IContextMenuLinkSourceFactory contextMenuLinkSourceFactory;
            private readonly IRiskItemContextItemService contextMenuService;

            /// <summary>
            /// Shows the answered-question summary; UpdateProgressText rewrites it each time the
            /// collapsed view is shown.
            /// </summary>
            private readonly CeTextBlock questionProgressText;

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public RiskItemEditor(IRiskItemEditorController controller, IUITranslator translator, IWpfDataToContentLookupService dataLookupService, IImageBarFactory imageBarFactory, IRiskMeasureEditorFactory riskMeasureEditorFactory, IRiskSourceEditorFactory riskSourceEditorFactory, IWpfContextMenuService<UserDataLink> wpfContextMenuService, IContextMenuLinkSourceFactory contextMenuLinkSourceFactory, IRiskItemContextItemService contextMenuService)
            {
                #region Init

                this.controller = controller;
                this.translator = translator;
                this.dataLookupService = dataLookupService;
                this.imageBarFactory = imageBarFactory;
                this.riskMeasureEditorFactory = riskMeasureEditorFactory;
                this.riskSourceEditorFactory = riskSourceEditorFactory;
                this.wpfContextMenuService = wpfContextMenuService;
                this.contextMenuLinkSourceFactory = contextMenuLinkSourceFactory;
                this.contextMenuService = contextMenuService;
                #endregion

                Grid grid;
                Border collapsedBorder;
                // The collapsed row takes the table-cell style in its default state, so its
                // background matches the expanded header row.
                var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MeasureTableCell);
                collapsedBorder = new Border
                {
                    Margin = new Thickness(0, 0, 0, 22),
                    Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush(),
                    Focusable = false,
                    BorderBrush = style.Layout.BorderBrush,
                    BorderThickness = new Thickness(style.Layout.BorderThickness),
                    CornerRadius = new CornerRadius(style.Layout.CornerRadius),
                    Child = grid = new Grid
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch
                    }
                };
                // A single left click on the collapsed row expands it. Double clicks and other
                // buttons are ignored, and the row does nothing if the state is already Expanded.
                collapsedBorder.MouseDown += (s,e) =>
                {
                    if (e.ClickCount == 1 && e.ChangedButton == MouseButton.Left && controller.ExpandState == ExpandStateEnum.Collapsed)
                        controller.ExpandState = ExpandStateEnum.Expanded;
                };
                collapsedContent = collapsedBorder;

                // Built up front, whatever the initial state, so switching views only changes
                // visibility and never rebuilds controls.
                expandedContent = new ExpandedContent(controller, translator, dataLookupService, imageBarFactory, riskMeasureEditorFactory, riskSourceEditorFactory, wpfContextMenuService, contextMenuLinkSourceFactory, contextMenuService);

                // Columns: name (2*), progress text (1.5*), a fixed 30-pixel slot for the 24x24
                // alert-flag viewer, and an auto-width column for the expand/collapse button.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                collapsedHeader = grid.AddElement(new CeTextBlock(CeVisualElement.MeasureTableCell, controller.Name.Translate(translator)), column: 0, row: 0);
                grid.AddElement(new AlertFlagViewer(controller.RiskItem) { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center }, column: 2, row: 0)
                    .SetExactSize(24, 24);
                // When the controller does not allow the state to change, there is no button and
                // no subscription, so later ExpandState changes neither swap the visible view nor
                // raise PropertyChanged here.
                if (controller.CanChangeExpandedState)
                {
                    grid.AddElement(new ExpandCollapseButton(translator, TString.Empty, controller, CeVisualElement.MeasureTableCell)
                    {
                        HorizontalAlignment = HorizontalAlignment.Right,
                    }, column: 3, row: 0);
                    // Re-raises ExpandState under this editor's own name after swapping the views,
                    // so binders of this editor see the change too; other controller properties
                    // are ignored.
                    controller.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(IExpandable.ExpandState))
                        {
                            ShowCorrectContent();
                            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IExpandable.ExpandState)));
                        }
                    };
                }
                // This initial text stays only until ShowCorrectContent next takes the collapsed
                // branch, which the last constructor call already does when the item starts
                // collapsed.
                questionProgressText = grid.AddElement(new CeTextBlock(CeVisualElement.MeasureTableCell, "6 of 11 questions answered."), column: 1, row: 0);

                var rootPanel = new StackPanel
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                };
                // Both views stay in the panel for the editor's lifetime; only their Visibility
                // flips.
                Content = rootPanel;
                rootPanel.Add(collapsedContent);
                rootPanel.Add(expandedContent);
                // Applies the initial ExpandState; without this call both views would start
                // visible.
                ShowCorrectContent();
            }

            /// <summary>
            /// Only the expanded view holds editable controls, so read-only state lives there.
            /// </summary>
            public bool IsReadOnly
            {
                get => expandedContent.IsReadOnly;
                set => expandedContent.IsReadOnly = value;
            }

            /// <summary>
            /// On collapse, the progress text and header colour are refreshed from the current
            /// answers first, so the summary reflects edits made while expanded.
            /// </summary>
            private void ShowCorrectContent()
            {
                if (controller.ExpandState == ExpandStateEnum.Expanded)
                {
                    expandedContent.Visibility = Visibility.Visible;
                    collapsedContent.Visibility = Visibility.Collapsed;
                }
                else
                {
                    UpdateProgressText();
                    expandedContent.Visibility = Visibility.Collapsed;
                    collapsedContent.Visibility = Visibility.Visible;
                }
            }
            /// <summary>
            /// Counts only non-header questions. A zero AnswerState counts as unanswered and any
            /// other value as answered, NA included, so 2 Yes and 3 NA out of 11 give 5 of 11.
            /// </summary>
            private void UpdateProgressText()
            {
                var questions = controller.RiskItem.Questions.Where(x => x.IsHeader == false).EnsureList();
                int totalCount = questions.Count;
                // A risk item with no answerable questions shows an empty summary and leaves the
                // header colours untouched.
                if (totalCount == 0)
                {
                    questionProgressText.Text = string.Empty;
                    return;
                }
                // When every answerable question is NA, the row shows the not-applicable text and
                // is greyed out; for example 4 NA out of 4 takes this branch.
                if (questions.Count(x => x.AnswerState == AnswerState.NA) >= totalCount)
                {
                    questionProgressText.Text = "Ej aktuell¤".ToTranslatable().Translate(translator);
                    UpdateHeaderColorState(true);
                    return;
                }
                // Any other mix restores the default colours, undoing an earlier greying once at
                // least one answer is no longer NA.
                UpdateHeaderColorState(false);
                int answeredCount = questions.Count(x => x.AnswerState != 0);
                // Picks the summary text: all answered (for example 11 of 11), none answered (0 of
                // 11, with 11 as the argument), or otherwise both counts as arguments (6 and 11
                // for 6 answered).
                questionProgressText.Text = answeredCount switch
                {
                    int val when val >= totalCount => "Alla frågor är hanterade¤".ToTranslatable().Translate(translator),
                    int val when val == 0 => "Ingen av [ARG0] frågor är hanterade¤arg0=an integer".ToTranslatable(totalCount.ToString()).Translate(translator),
                    _ => "[ARG0] av [ARG1] frågor är hanterade¤arg0=integer, arg1=integer".ToTranslatable(answeredCount.ToString(), totalCount.ToString()).Translate(translator),
                };
            }

            /// <summary>
            /// Gives the collapsed border and the expand button's first inner Border one brush: the
            /// Disabled table-cell background when greying, or the Default background otherwise.
            /// Using one brush for background and border keeps the outline from standing out.
            /// </summary>
            private void UpdateHeaderColorState(bool shouldGray)
            {
                Brush backgroundAndBorderBrush;
                if (shouldGray)
                {
                    var colorPair = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MeasureTableCell)
                                      .ColorMap.Get(WpfControlState.Disabled);
                    backgroundAndBorderBrush = colorPair.Background.ToBrush();
                    (collapsedContent as Border).Background = backgroundAndBorderBrush;
                    (collapsedContent as Border).BorderBrush = backgroundAndBorderBrush;
                    // Searches the collapsed row for its ExpandCollapseButton; the null checks
                    // skip the recolouring when the controller allowed no button to be added.
                    var buttonBorder = collapsedContent
                        .FindVisualChildren<ExpandCollapseButton>()
                        .FirstOrDefault()
                        ?.GetChildren()
                        .OfType<Border>()
                        .FirstOrDefault();
                    if (buttonBorder != null) buttonBorder.Background = backgroundAndBorderBrush;
                }
                else
                {
                    var colorPair = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MeasureTableCell)
                                      .ColorMap.Get(WpfControlState.Default);
                    backgroundAndBorderBrush = colorPair.Background.ToBrush();
                    (collapsedContent as Border).Background = backgroundAndBorderBrush;
                    (collapsedContent as Border).BorderBrush = backgroundAndBorderBrush;
                    var buttonBorder = collapsedContent
                        .FindVisualChildren<ExpandCollapseButton>()
                        .FirstOrDefault()
                        ?.GetChildren()
                        .OfType<Border>()
                        .FirstOrDefault();
                    if (buttonBorder != null) buttonBorder.Background = backgroundAndBorderBrush;
                }
            }

            #region IRiskItemEditor Members

            /// <summary>
            /// The editor itself is the WPF element hosts place in their layout.
            /// </summary>
            FrameworkElement IRiskItemEditor.Element => this;

            public bool CanChangeExpandedState => controller.CanChangeExpandedState;

            /// <summary>
            /// Only forwards to the controller; the view switch happens in the controller's
            /// PropertyChanged handler.
            /// </summary>
            public ExpandStateEnum ExpandState
            {
                get => controller.ExpandState;
                set => controller.ExpandState = value;
            }
            #endregion

            #region ITranslatableContent Members

            /// <summary>
            /// Re-translates only the collapsed header name.
            /// </summary>
            void ITranslatableContent.UpdateLanguage()
            {
                collapsedHeader.Text = controller.Name.Translate(translator);
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Passes disposal on to the expanded content, which detaches its RiskSources handler.
            /// </summary>
            void IDisposable.Dispose()
            {
                expandedContent?.Dispose();
            }

            #endregion
            /// <summary>
            /// The expanded view: a grid with the question table in row 0, a spacer row and the
            /// risk-source list in row 2. Every control that edits data is collected in
            /// lockableControls, so one read-only switch can enable or disable them all.
            /// </summary>
            private sealed class ExpandedContent : Border
            {
                /// <summary>
                /// A 20-alpha black used for the one-pixel separators between question rows.
                /// </summary>
                private static readonly Brush ALMOST_TRANSPARENT_BLACK = Color.FromArgb(20, 0, 0, 0).ToBrush();
                /// <summary>
                /// Read once per process; it decides whether note text blocks get the
                /// Ctrl+double-click handler.
                /// </summary>
                private static readonly bool MIGRATION_TOOLS_ENABLED = RuntimeConfigurationManager.Instance.Migration2006To2023ToolsEnabled();

                private readonly Grid grid;
                /// <summary>
                /// Filled while the blocks are built; UpdateControlLock sets IsEnabled on each
                /// entry from isReadonly.
                /// </summary>
                private readonly List<FrameworkElement> lockableControls = new List<FrameworkElement>();
                private readonly IRiskItemEditorController controller;
                private readonly IUITranslator translator;
                private readonly IWpfDataToContentLookupService dataLookupService;
                private readonly IRiskSourceEditorFactory riskSourceEditorFactory;
                private readonly IWpfContextMenuService<UserDataLink> wpfContextMenuService;
                private readonly IContextMenuLinkSourceFactory contextMenuLinkSourceFactory;
                private readonly IRiskItemContextItemService contextMenuService;
                /// <summary>
                /// A fresh GUID per instance makes the radio group names unique, so answer buttons
                /// of two risk-item editors in one window never share a group.
                /// </summary>
                private readonly string radioButtonGroupPrefix = Guid.NewGuid().ToString("N");
                /// <summary>
                /// Each entry pairs a question's text block and note blocks with the question it
                /// was built for.
                /// </summary>
                private readonly List<QuestionBlock> questionsBlocks = new List<QuestionBlock>();
                private CeTextBlockTranslatable[] answerLabels;
                private StackPanel riskSources;
                private CeButtonWithContextMenu addFirstRiskSource;
                private CeTextBlock riskSourceCaption;
                private CeButtonWithContextMenu addAnotherRiskSource;
                /// <summary>
                /// A snapshot of the ITranslatableContent descendants taken once the tree is built.
                /// Risk-source editors added later are refreshed through the blocks in
                /// UpdateLanguage.
                /// </summary>
                private readonly IReadOnlyList<ITranslatableContent> translatableContent;
                /// <summary>
                /// Starts true, so a new editor is locked until IsReadOnly is set to false.
                /// </summary>
                private bool isReadonly = true;
                /// <summary>
                /// Compared by reference, so each link object gets its PropertyChanged handler
                /// once, however often the panel is rebuilt.
                /// </summary>
                private readonly HashSet<UserDataLink> observedLinks = new HashSet<UserDataLink>(InstanceComparer<UserDataLink>.Instance);
                public ExpandedContent(IRiskItemEditorController controller, IUITranslator translator, IWpfDataToContentLookupService dataLookupService, IImageBarFactory imageBarFactory, IRiskMeasureEditorFactory riskMeasureEditorFactory, IRiskSourceEditorFactory riskSourceEditorFactory, IWpfContextMenuService<UserDataLink> wpfContextMenuService, IContextMenuLinkSourceFactory contextMenuLinkSourceFactory, IRiskItemContextItemService contextMenuService)
                {
                    var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MeasureTable);
                    this.controller = controller;
                    this.translator = translator;
                    this.dataLookupService = dataLookupService;
                    this.riskSourceEditorFactory = riskSourceEditorFactory;
                    this.wpfContextMenuService = wpfContextMenuService;
                    this.contextMenuLinkSourceFactory = contextMenuLinkSourceFactory;
                    grid = new Grid
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch
                    };
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    // Row 0 holds the questions, row 1 is a spacer at least 10 pixels high, and
                    // row 2 holds the risk sources.
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.RowDefinitions.Add(new RowDefinition { MinHeight = 10 });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    CreateQuestionBlock(0);
                    // Registered after the question block is built and before the risk-source
                    // block, and keyed on the controller's document handle.
                    dataLookupService.Register<DataId>(new DataIdHandlingContentForFrameworkElements(controller.DocumentHandle, grid.GetAllDescendants()));
                    CreateRiskSoucesBlock(2);
                    Margin = new Thickness(0, 0, 0, 22);
                    Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush();
                    Focusable = false;
                    Child = grid;
                    BorderBrush = style.Layout.BorderBrush;
                    BorderThickness = new Thickness(style.Layout.BorderThickness);
                    CornerRadius = new CornerRadius(style.Layout.CornerRadius);
                    // Taken after both blocks are added, so the snapshot covers the question table
                    // and the risk-source area.
                    this.translatableContent = this.GetAllDescendants().OfType<ITranslatableContent>().EnsureList();
                    // Assigned after CreateRiskSoucesBlock; its menu callback reads this field
                    // only when the button is clicked, by which point it is set.
                    this.contextMenuService = contextMenuService;
                    // Needed because the IsReadOnly setter only acts on a change, and isReadonly
                    // already starts true, so the initial lock would otherwise never be applied.
                    UpdateControlLock();
                }
                /// <summary>
                /// Row 0 holds either the first-add button (all three columns) or the caption
                /// (middle column); row 1 holds the editors and row 2 the add-another button. The
                /// two auto columns keep at least 20 pixels on each side.
                /// </summary>
                private void CreateRiskSoucesBlock(int row)
                {
                    var b = grid.AddElement(new Grid()
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch
                    }, row: row);
                    b.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    b.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    b.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 20 });
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 20 });

                    // Shares row 0 with the caption; visibility rules keep the two apart, because
                    // the caption shows only when sources exist and this button only when none do.
                    addFirstRiskSource = b.AddElement(
                        new CeButtonWithContextMenu("Ny risk¤".ToTranslatable(), translator, AddRiskSource, OpenRiskSourceContextMenu)
                        {
                            HorizontalAlignment = HorizontalAlignment.Left
                        }, column: 0, row: 0, columnSpan: 3);
                    lockableControls.Add(addFirstRiskSource);
                    riskSourceCaption = b.AddElement(
                        new CeTextBlockTranslatable(CeVisualElement.MeasureTableCaption, "Risker¤".ToTranslatable(), translator)
                        {
                            HorizontalAlignment = HorizontalAlignment.Left
                        }, column: 1, row: 0, columnSpan: 3);
                    riskSources = b.AddElement(new StackPanel
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Orientation = Orientation.Vertical,
                    }, column: 1, row: 1);
                    // Same click and menu actions as the first button; it appears under the list
                    // once at least one risk source exists and editing is allowed.
                    addAnotherRiskSource = b.AddElement(new CeButtonWithContextMenu("Ny risk¤".ToTranslatable(), translator, AddRiskSource, OpenRiskSourceContextMenu)
                    {
                        HorizontalAlignment = HorizontalAlignment.Left
                    }, column: 1, row: 2);
                    lockableControls.Add(addAnotherRiskSource);
                    // From here on, every change to the collection re-syncs the button visibility
                    // and the editor list.
                    controller.RiskItem.RiskSources.CollectionChanged += RiskSources_CollectionChanged;
                    UpdateCollection();
                    UpdateButtonAndCaptionVisibility();
                    // Only adds a new entry to the collection; the CollectionChanged handler
                    // creates its editor.
                    void AddRiskSource(CeButtonWithContextMenu button, RoutedEventArgs notUsed)
                    {
                        var item = controller.RiskItem.RiskSources.New();
                        controller.RiskItem.RiskSources.Add(item);
                    }

                    // Builds and force-opens a fresh menu from the context-menu service on each
                    // right-button request. The only action handled is Paste; any other choice
                    // does nothing.
                    void OpenRiskSourceContextMenu(CeButtonWithContextMenu button, RoutedEventArgs eventArgs)
                    {
                        var contextMenuSource = contextMenuService.GetContextMenuSource(controller);
                        contextMenuService.AttatchContextMenu(button, contextMenuSource, new ContextMenuActionCallback<IRiskItemContextMenu>(MenuChoice)).ForceOpen();

                        void MenuChoice(IRiskItemContextMenu m)
                        {
                            switch (m.Action)
                            {
                                case RiskItemContextMenuAction.Paste:
                                    {
                                        // Reads clipboard data stored under the IRiskSource type
                                        // name; with nothing there, no risk source is created.
                                        var iRiskSource = ObjectClipboardHelper.GetObject<CopyPasteData>(typeof(IRiskSource).FullName);
                                        if (iRiskSource is null) return;
                                        // The new source is added to the collection before it is
                                        // populated, so its editor exists and then picks up the
                                        // pasted data.
                                        var rs = controller.RiskItem.RiskSources.New();
                                        controller.RiskItem.RiskSources.Add(rs);
                                        SeldavioServices.Get<ICopyPasteSerializerManager>()
                                            .Populate(controller.ImmutableDataManager, typeof(IRiskSource), rs, iRiskSource.Data);
                                        break;
                                    }
                                default:
                                    break;

                            }
                        }
                    }
                    
                }
                /// <summary>
                /// Pairs a risk source with its editor so UpdateCollection can match rows to
                /// sources by instance and reuse or dispose editors.
                /// </summary>
                private sealed class RiskSourceBlock : ContentControl
                {
                    public RiskSourceBlock(IRiskSource riskSource, IRiskSourceEditor riskSourceEditor)
                    {
                        Content = riskSourceEditor.Element;
                        RiskSource = riskSource;
                        this.Editor = riskSourceEditor;
                    }

                    public IRiskSource RiskSource { get; }
                    public IRiskSourceEditor Editor { get; }
                }
    /// <summary>
    /// Brings the editor rows in line with RiskSources. If the existing rows are an exact prefix of
    /// the collection, only the missing tail is appended. Otherwise all rows are rebuilt in
    /// collection order, existing editors are reused by instance, and editors whose source is gone
    /// are disposed.
    /// </summary>
    void UpdateCollection()
                {
                    RiskSourceBlock getBlock(IRiskSource riskSource)
                    {
                        // Every new editor gets its own controller bound to this source and its
                        // sibling collection, and takes the current read-only state.
                        var riskSourceEditorController = new RiskSourceEditorController(riskSource, controller.RiskItem.RiskSources, controller.ImmutableDataManager, controller.AllowLazyPopulation, controller.DocumentHandle, controller.RiskViewMeasureType, controller.EditorContent);
                        var riskSourceEditor = riskSourceEditorFactory.Create(riskSourceEditorController);
                        riskSourceEditor.IsReadOnly = isReadonly;
                        return new RiskSourceBlock(riskSource, riskSourceEditor);
                    }
                    var comparer = InstanceComparer<IRiskSource>.Instance;
                    var existing = riskSources.GetChildren().OfType<RiskSourceBlock>().EnsureList();
                    var newList = controller.RiskItem.RiskSources.ToArray();
                    // Different when there are more rows than sources, or when any row's source is
                    // not the same instance as the source at its index. Rows [A,B] against [A,B,C]
                    // are not different; [A,B,C] against [A,C] are.
                    bool isDifferent = false;
                    if (existing.Count > newList.Length) isDifferent = true;
                    else
                    {
                        for (int i = 0; i < existing.Count; i++)
                        {
                            if (!comparer.Equals(existing[i].RiskSource, newList[i]))
                            {
                                isDifferent = true;
                                break;
                            }
                        }
                    }
                    if (isDifferent)
                    {
                        // Blocks are keyed by source instance; TryGetValue removes each reused
                        // block, so whatever remains belonged to removed sources.
                        var dict = existing.ToDictionary(x => x.RiskSource, x => x, InstanceComparer<IRiskSource>.Instance);
                        // Clearing first lets reused blocks be re-added in the new order. For
                        // [A,B,C] to [A,C], A and C are reused and B's editor is disposed.
                        riskSources.Children.Clear();
                        foreach (var riskSource in newList)
                        {
                            if (dict.TryGetValue(riskSource, out var block))
                            {
                                dict.Remove(riskSource);
                            }
                            else
                            {
                                block = getBlock(riskSource);
                            }
                            riskSources.Children.Add(block);
                        }
                        foreach (var block in dict.Values)
                        {
                            block.Editor.Dispose();
                        }
                    }
                    else
                    {
                        // Prefix case: for [A,B] to [A,B,C], only an editor for C is created.
                        foreach (var riskSource in newList.Skip(existing.Count))
                        {
                            riskSources.Children.Add(getBlock(riskSource));
                        }
                    }
                }
                /// <summary>
                /// Refreshes button visibility before the rows, since both depend on the collection
                /// count.
                /// </summary>
                private void RiskSources_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
                {
                    UpdateButtonAndCaptionVisibility();
                    UpdateCollection();
                }
                /// <summary>
                /// Non-short-circuit &amp; on bools. With sources and editing allowed, only the
                /// caption and add-another button show; with none and editing allowed, only the
                /// first-add button shows.
                /// </summary>
                private void UpdateButtonAndCaptionVisibility()
                {
                    bool anyChildren = controller.RiskItem.RiskSources.Count > 0;
                    addFirstRiskSource.SetVisibility(!isReadonly & !anyChildren);
                    riskSourceCaption.SetVisibility(anyChildren);
                    addAnotherRiskSource.SetVisibility(!isReadonly & anyChildren);
                }
                /// <summary>
                /// Detaches only the RiskSources handler; the other subscriptions made while
                /// building stay attached.
                /// </summary>
                public void Dispose()
                {
                    controller.RiskItem.RiskSources.CollectionChanged -= RiskSources_CollectionChanged;
                }

                /// <summary>
                /// Builds the question table: a header row of labels and buttons, one row per
                /// question, then a star row. The notes box and link panel fill the last two
                /// columns beside the question rows.
                /// </summary>
                private void CreateQuestionBlock(int row)
                {
                    var b = grid.AddElement(new Grid()
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch
                    }, row: row);
                    // Question text, three answer columns (Yes, No, NA) of at least 40 pixels
                    // each, the notes column, then the alert-flag and button column.
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star), MinWidth = 200 });  // Question
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 40 });   // Ja
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 40 });   // Nej
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 40 });   // Ej akt
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star), MinWidth = 190 }); // Notering
                    b.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Auto) });

                    // First row (header)
                    b.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MeasureTableCell);

                    // One rounded background behind the whole header row; only its top corners are
                    // rounded.
                    var headerCellBackground = b.AddElement(new Border()
                    {
                        Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush(),
                        CornerRadius = new CornerRadius(style.Layout.CornerRadius, style.Layout.CornerRadius, 0, 0)
                    }, column: 0, row: 0, columnSpan: 6);

                    var questionHeaderPanel = b.AddElement(new StackPanel
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Orientation = Orientation.Horizontal
                    }, column: 0, row: 0);
                    var questionHeaderTextBlock = questionHeaderPanel.Add(new CeTextBlockTranslatable(CeVisualElement.MeasureTableCell, controller.Name, translator)
                    {
                        Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush(),
                    });
                    // Leaves 30 pixels between the risk item name and whatever follows it in the
                    // header.
                    questionHeaderTextBlock.Margin = questionHeaderTextBlock.Margin.SetRight(30);
                    var yesLabel = b.AddElement(new CeTextBlockTranslatable(CeVisualElement.MeasureTableCell, "Ja¤".ToTranslatable(), translator)
                    {
                        TextAlignment = TextAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                    }, column: 1, row: 0);
                    var noLabel = b.AddElement(new CeTextBlockTranslatable(CeVisualElement.MeasureTableCell, "Nej¤".ToTranslatable(), translator)
                    {
                        TextAlignment = TextAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                    }, column: 2, row: 0);
                    var notApplicableLabel = b.AddElement(new CeTextBlockTranslatable(CeVisualElement.MeasureTableCell, "Ej akt¤".ToTranslatable(), translator)
                    {
                        TextAlignment = TextAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                    }, column: 3, row: 0);
                    var notesLabel = b.AddElement(new CeTextBlockTranslatable(CeVisualElement.MeasureTableCell, "Noteringar¤".ToTranslatable(), translator), column: 4, row: 0);

                    var alertFlagPanel = b.AddElement(new StackPanel
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Orientation = Orientation.Horizontal
                    }, column: 5, row: 0);

                    const int METADATA_ELEMENT_SIZE = 28;
                    // One toggle for each of the three flags, each 28 pixels square; the
                    // RiskMeasure toggle is last and gets a 20-pixel right margin to set it off
                    // from the round buttons.
                    foreach (var f in new[] { AlertFlagEnum.Critical, AlertFlagEnum.StarMark, AlertFlagEnum.RiskMeasure })
                    {
                        var button = new AlertFlagToggleButton(
                            new AlertFlagToggleButtonController(
                                controller.RiskItem, f,
                                style.ColorMap.Get(WpfControlState.Default).Foreground.ToBrush()))
                        {
                            Margin = new Thickness(0, 8, f == AlertFlagEnum.RiskMeasure ? 20 : 5, 0),
                        };
                        lockableControls.Add(button);
                        alertFlagPanel
                            .Add(button)
                            .SetExactSize(METADATA_ELEMENT_SIZE, METADATA_ELEMENT_SIZE);
                    }
                    const double METADATA_BUTTON_LEFT_MARGIN = 3;

                    var messureTableThickness = new Thickness(METADATA_BUTTON_LEFT_MARGIN, questionHeaderTextBlock.Margin.Top, 3, 3);
                    // The '?' button is added only when the risk item has a description; the
                    // directive button is always present.
                    if (controller.RiskItem.Description.IsNullOrEmpty() == false)
                    {
                        alertFlagPanel.Add(new CircleButton(new CirlceButtonController('?', style, controller.RiskItem.Description.Translate(translator), e => controller.ViewDescription()))
                        {
                            Margin = messureTableThickness,
                        });
                    }
                    alertFlagPanel.Add(new CircleButton(new CirlceButtonController('§', style, "Visa direktiv¤".ToTranslatable().Translate(translator), e => controller.ViewDirective()))
                    {
                        Margin = messureTableThickness,
                    });
                    // A second expand/collapse button in the header, driven by the same controller
                    // as the one in the collapsed row.
                    alertFlagPanel.Add(new ExpandCollapseButton(translator, TString.Empty, controller, CeVisualElement.MeasureTableCell));

                    // Single left clicks on the header panel, header background or notes label
                    // collapse the view, which mirrors the collapsed row's click-to-expand.
                    foreach (var item in new UIElement[] { questionHeaderPanel, headerCellBackground, notesLabel })
                        item.MouseDown += (s, e) =>
                        {
                            if (e.ClickCount == 1 && e.ChangedButton == MouseButton.Left && controller.ExpandState == ExpandStateEnum.Expanded)
                                controller.ExpandState = ExpandStateEnum.Collapsed;
                        };
                    // Row 0 is the header, so questions start at row 1; for each question the row
                    // index is one more than its position in the list.
                    int currentRow = 1;
                    var states = new[] { AnswerState.Yes, AnswerState.No, AnswerState.NA, };
                    var iDataToQuestion = new List<QuestionDataAndOptions>();
                    foreach (var item in controller.RiskItem.Questions)
                    {
                        b.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        var questionPanel = b.AddElement(new StackPanel() { Orientation = Orientation.Vertical, VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch }, column: 0, row: currentRow);
                        lockableControls.Add(questionPanel);
                        var questionText = new CeTextBlock(CeVisualElement.MeasureTableCellContent, string.Empty) { TextWrapping = TextWrapping.Wrap };
                        questionText.SetTextBlockStyledText(item.Text.Translate(translator));
                        questionText.VerticalAlignment = VerticalAlignment.Stretch;
                        questionPanel.Children.Add(questionText);

                        // Header questions get only their text, with no answer buttons and no
                        // data-id mapping.
                        if (!item.IsHeader)
                        {
                            int cc = 1;
                            var controls = new List<KeyValuePair<AnswerState, AnswerOption>>();
                            foreach (var state in states)
                            {
                                // All three buttons of one row share a group name made of the
                                // instance prefix and the row index, so only one answer per
                                // question can be checked.
                                var answerOption = new AnswerOption(radioButtonGroupPrefix + "_g" + currentRow, item, state);
                                b.AddElement(answerOption, column: cc, row: currentRow);
                                lockableControls.Add(answerOption);
                                cc++;
                                controls.Add(new KeyValuePair<AnswerState, AnswerOption>(state, answerOption));
                            }
                            // Questions that can map AnswerState to a DataId are collected so the
                            // lookup service can find their answer buttons later.
                            if (item is IPropertyToDataIdMapper idDataObject)
                            {
                                var iDataToRisk = idDataObject.GetDataId(nameof(item.AnswerState));
                                iDataToQuestion.Add(new(item, iDataToRisk, controls));
                            }
                        }
                        // A separator goes under every question except the last; with 4 questions,
                        // rows 1 to 3 get one. It spans the question and answer columns (1 + 3 = 4
                        // columns).
                        if (currentRow < controller.RiskItem.Questions.Count)
                        {
                            b.AddElement(new Border()
                            {
                                Background = Brushes.Transparent,
                                BorderBrush = ALMOST_TRANSPARENT_BLACK,
                                BorderThickness = new Thickness(0, 0, 0, 1),
                                VerticalAlignment = VerticalAlignment.Bottom,
                                Height = 1,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                Margin = new Thickness(8, 0, 0, 0)
                            }, column: 0, row: currentRow, columnSpan: 1 + states.Length);
                        }

                        // Extra hint lines shown under a question only while it is unanswered.
                        IReadOnlyList<TString> preAnswerNotes = item.PreAnswerNotes.EnsureList();
                        var migrationTextblocks = new List<MigrationTextBlock>();
                        if (preAnswerNotes.Count > 0)
                        {
                            var noteTextBlocks = new List<TextBlock>();
                            foreach (var note in preAnswerNotes)
                            {
                                var textBlock = new CeTextBlockTranslatable(CeVisualElement.MeasurePreQuestion, note, translator)
                                {
                                    TextWrapping = TextWrapping.Wrap,
                                };
                                migrationTextblocks.Add(new MigrationTextBlock(textBlock, note));
                                // With the configuration switch off, note blocks carry no click
                                // handler at all.
                                if (MIGRATION_TOOLS_ENABLED)
                                {
                                    textBlock.MouseDown += TextBlock_MouseDown;
                                }
                                questionPanel.Children.Add(textBlock);
                                noteTextBlocks.Add(textBlock);
                            }

                            void SetVisibilty(bool visible)
                            {
                                foreach (var tb in noteTextBlocks)
                                    tb.SetVisibility(visible);
                            }

                            // Sets the initial visibility, then re-evaluates it on every property
                            // change of the question, whichever property changed.
                            SetVisibilty(item.AnswerState == 0);
                            if (item is System.ComponentModel.INotifyPropertyChanged notifier)
                                notifier.PropertyChanged += (_, __) => SetVisibilty(item.AnswerState == 0);
                        }

                        // A Ctrl+double left click copies the question number, prefixed "MF", to
                        // the clipboard.
                        void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
                        {
                            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
                            {
                                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                                {
                                    Clipboard.SetText("MF" + item.Number);
                                }
                            }
                        }

                        questionsBlocks.Add(new(questionText, item, migrationTextblocks));
                        currentRow += 1;
                    }
                    // Double-clicking an answer header applies that answer to every non-header
                    // question. Plain fills only unanswered ones, Shift overwrites all, and Ctrl
                    // clears all. Ctrl+Shift matches neither modifier test, so it fills only
                    // unanswered ones like a plain double-click.
                    void LabelMouseDown(AnswerState answerState, MouseButtonEventArgs e)
                    {
                        if (isReadonly) return;
                        if (e.ClickCount == 2 && e.ChangedButton == MouseButton.Left)
                        {
                            // With Ctrl held, the target state becomes zero, so the loop below
                            // clears every answer.
                            if (Keyboard.Modifiers == ModifierKeys.Control) answerState = 0;

                            foreach (var item in controller.RiskItem.Questions.Where(x => x.IsHeader == false))
                            {
                                if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift || ((int)item.AnswerState) == 0)
                                    item.AnswerState = answerState;
                            }
                        }
                    }

                    // Registered only when at least one question mapped to a DataId, which keeps
                    // the handler's dictionary non-empty for its First() calls.
                    if (iDataToQuestion.Count > 0)
                    {
                        dataLookupService.Register(new QuestionDataToControlHandler(this.controller.DocumentHandle, iDataToQuestion));
                    }

                    // A trailing star row takes the leftover height below the questions.
                    b.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    // Starts at row 1 and spans a row count equal to the grid's rows, so it
                    // stretches from the first question down through the star row. It has a
                    // 90-pixel minimum height.
                    var innerPanel = b.AddElement(new Grid()
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        MinHeight = 90
                    }, column: 4, row: 1, columnSpan: 2, rowSpan: b.RowDefinitions.Count);
                    innerPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    innerPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    innerPanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    innerPanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });


                    // Two-way bound to the risk item's Notes property; the text box fills the top
                    // row of the inner grid.
                    var noteBox = innerPanel.AddElement(new CeTextBoxBound(CeVisualElement.MeasureTableCellContent, true, controller.RiskItem, nameof(IRiskItem.Notes))
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    }, column: 0, row: 0, columnSpan: 2);
                    lockableControls.Add(noteBox);


                    // Sits bottom-right under the notes, with the same margin as the note box so
                    // their edges line up.
                    var addLinkButton = innerPanel.AddElement(new SmallImageButton(
                        IconResources.GetIcon(IconEnum.IconLarge_Image),
                        translator,
                        "Länka dokument eller hemsida¤".ToTranslatable(),
                        CeVisualElement.SmallImageButton)
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = noteBox.Margin,
                    }, column: 1, row: 1);

                    var linksHost = innerPanel.AddElement(new WrapPanel
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Margin = new Thickness(12, 2, 5, 2),
                    }, column: 0, row: 1);
                    // Subscribes to the links collection and draws the panel once immediately.
                    InitLinkCollection(linksHost);

                    // The attached menu adds the chosen link and stays open after a click
                    // (closeOnClick is false).
                    Seldavio.IWpfContextMenuSource<UserDataLink> source = contextMenuLinkSourceFactory.GetAllLinksSource();
                    Seldavio.UI.Wpf.Controls.IWpfContextMenu cm = wpfContextMenuService.AttatchContextMenu(addLinkButton, source, new LinkClickCallback(controller, false));
                    addLinkButton.Click += AddLinkButton_Click;

                    // With no links available yet, this opens the user-data editor instead of an
                    // empty menu and redraws the panel when that editor reports back; otherwise it
                    // opens the attached menu.
                    void AddLinkButton_Click(object s, RoutedEventArgs e)
                    {
                        if (source.GetMenuItems().Count == 0)
                        {
                            // The active window, or null when none is active, is passed as the
                            // user-data editor's owner.
                            var mainWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                            var userDataEditor = SeldavioServices.Get<IUserDataEditor>().OpenEditUserData(true, mainWindow);
                            userDataEditor.AddCallback(res =>
                            {
                                UpdateLinkPanel(linksHost);
                            });
                        }
                        else
                        {
                            cm.ForceOpen();
                        }
                    }

                    var labelStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MeasureTableCell);

                    yesLabel.MouseDown += (_, e) => LabelMouseDown(AnswerState.Yes, e);
                    noLabel.MouseDown += (_, e) => LabelMouseDown(AnswerState.No, e);
                    notApplicableLabel.MouseDown += (_, e) => LabelMouseDown(AnswerState.NA, e);
                    // Kept in a field so UpdateControlLock can switch the cursor between Hand and
                    // Arrow.
                    answerLabels = [yesLabel, noLabel, notApplicableLabel];
                    foreach (var label in answerLabels)
                    {
                        WpfStateHandler handler;
                        label.ToolTip = new object(); // So that we can use the TextBlock's ToolTipOpening event
                        label.Cursor = Cursors.Hand;
                        label.ToolTipOpening += (_, __) => UpdateTooltip(label);
                        // Applies the table-cell colour pair for each state to the label's
                        // background and foreground; UpdateState(false) sets the starting colours.
                        handler = new WpfStateHandler(label, labelStyle, cp =>
                        {
                            label.Background = cp.Background.ToBrush();
                            label.Foreground = cp.Foreground.ToBrush();
                        });
                        handler.UpdateState(false);
                        // The behaviour is constructed only for its effect on the label; the
                        // reference is not kept.
                        new ButtonBehaviour(label, handler);

                        // Runs each time the tooltip opens, so it follows the current read-only
                        // state: a read-only editor gets an empty tooltip object instead of the
                        // double-click help.
                        void UpdateTooltip(TextBlock source)
                        {
                            if (isReadonly)
                                source.ToolTip = new object();
                            else
                                source.SetToolTip("Double-click to set all not already set\nDouble-click + Shift to set all\nDouble-click + Ctrl to clear all".ToTranslatable().Translate(translator));
                        }
                    }
                }
                /// <summary>
                /// Applies isReadonly everywhere: enables or disables the lockable controls, passes
                /// it to every risk-source editor, switches the answer-label cursor, and re-runs
                /// button visibility because both add buttons depend on it.
                /// </summary>
                private void UpdateControlLock()
                {
                    foreach (var item in lockableControls)
                        item.IsEnabled = isReadonly == false;
                    foreach (var item in riskSources.GetChildren().OfType<RiskSourceBlock>())
                        item.Editor.IsReadOnly = isReadonly;
                    // The null-or-empty check covers the case where answerLabels has not been set.
                    if (!answerLabels.IsNullOrEmpty())
                    {
                        var newCursor = isReadonly ? Cursors.Arrow : Cursors.Hand;
                        foreach (var label in answerLabels) label.Cursor = newCursor;
                    }
                    UpdateButtonAndCaptionVisibility();
                }

                /// <summary>
                /// Acts only on an actual change; setting the current value again does nothing.
                /// </summary>
                public bool IsReadOnly
                {
                    get => isReadonly;
                    set
                    {
                        if (value != isReadonly)
                        {
                            isReadonly = value;
                            UpdateControlLock();
                        }
                    }
                }
                private void InitLinkCollection(WrapPanel container)
                {
                    controller.Links.CollectionChanged += (s, e) => UpdateLinkPanel(container);
                    UpdateLinkPanel(container);
                }
                /// <summary>
                /// Rebuilds the panel from scratch. Links whose Id was already drawn in this pass
                /// are skipped, so two entries with Id 7 produce one link block.
                /// </summary>
                private void UpdateLinkPanel(WrapPanel container)
                {
                    container.Children.Clear();
                    var ids = new HashSet<long>();
                    foreach (var l in controller.Links)
                    {
                        if (ids.Add(l.Id))
                        {
                            var tb = new CeLinkTextBlock(new CeLinkTextBlockController(l, controller.Links, translator));
                            tb.Margin = tb.Margin.SetRight(12).SetBottom(4);
                            container.Children.Add(tb);
                        }
                        // Each link instance is subscribed once, so an edit to a link's properties
                        // redraws the whole panel.
                        if (observedLinks.Add(l))
                            l.PropertyChanged += (s, e) => UpdateLinkPanel(container);
                    }

                    // Without any link drawn, a faint centred hint text fills the panel.
                    if (ids.Count == 0)
                    {
                        container.Add(new CeTextBlock(CeVisualElement.AlmostInvisibleText, "Utrymme för egen dokumentation¤".ToTranslatable().Translate(translator))
                        {
                            TextAlignment = TextAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center
                        });
                    }
                }

                /// <summary>
                /// Re-translates the snapshot taken in the constructor, then each risk-source
                /// editor currently in the list.
                /// </summary>
                public void UpdateLanguage()
                {
                    foreach (var content in translatableContent)
                        content.UpdateLanguage();
                    foreach (var block in riskSources.GetChildren().OfType<RiskSourceBlock>())
                        block.Editor.UpdateLanguage();
                }

                /// <summary>
                /// Adds the link picked in the attached menu to the risk item's links; the link
                /// collection handler redraws the panel.
                /// </summary>
                private sealed class LinkClickCallback : IContextMenuActionCallback<UserDataLink>
                {
                    public LinkClickCallback(IRiskItemEditorController controller, bool closeOnClick)
                    {
                        this.controller = controller;
                        this.closeOnClick = closeOnClick;
                    }
                    private IRiskItemEditorController controller;
                    private bool closeOnClick;

                    public bool CloseOnClick => closeOnClick;

                    public void Execute(Seldavio.ContextMenuCallbackData<UserDataLink> callbackData)
                    {
                        controller.Links.Add(callbackData.MenuElement);
                    }
                }
                /// <summary>
                /// Shows one link by title with its URL as tooltip. A left click opens it; any
                /// other button toggles a menu to open or remove it.
                /// </summary>
                private sealed class CeLinkTextBlockController : ICeLinkTextBlockController
                {
                    public CeLinkTextBlockController(UserDataLink link, ObservableCollection<UserDataLink> links, IUITranslator translator)
                    {
                        this.link = link;
                        this.links = links;
                        this.translator = translator;
                    }

                    CeVisualElement ICeLinkTextBlockController.VisualElement => CeVisualElement.MeasureTableLink;

                    string ICeLinkTextBlockController.Text => link.Title;

                    string ICeLinkTextBlockController.ToolTip => link.Url;

                    private UserDataLink link;
                    private ObservableCollection<UserDataLink> links;
                    private IUITranslator translator;

                    void ICeLinkTextBlockController.LinkClick(FrameworkElement source, MouseButton button, RoutedEventArgs args)
                    {
                        if (button == MouseButton.Left)
                        {
                            OpenLink();
                            return;
                        }

                        // The second non-left click on a link with its menu open closes that menu
                        // and removes it instead of opening a new one.
                        if (source.ContextMenu is null || source.ContextMenu.IsOpen == false)
                        {
                            var cm = new ContextMenu();

                            var open = new MenuItem { Header = translator.Translate("Öppna fil/navigera till länk¤") }.SetStyle();
                            open.Click += (s, e) => OpenLink();
                            cm.Items.Add(open);
                            cm.Items.Add(new Separator());

                            var delete = new MenuItem { Header = translator.Translate("Ta bort länk¤") }.SetStyle();
                            // Removing the link from the collection triggers a panel redraw
                            // through the collection handler.
                            delete.Click += (s, e) => links.Remove(link);
                            cm.Items.Add(delete);


                            source.ContextMenu = cm;
                            cm.IsOpen = true;
                        }
                        else
                        {
                            source.ContextMenu.IsOpen = false;
                            source.ContextMenu = null;
                        }
                    }

                    /// <summary>
                    /// Hands the URL to Process.Start; if that throws, a warning box shows the
                    /// exception message and the URL, and nothing else happens.
                    /// </summary>
                    private void OpenLink()
                    {
                        try
                        {
                            Process.Start(link.Url);
                        }
                        catch (Exception x)
                        {
                            CeMessageBox.Show("Applikationslänken kunde inte hanteras ([ARG0])¤".ToTranslatable(x.Message + " - " + link.Url), translator, IconEnum.WarningLargeYellow);
                        }
                    }
                }
                /// <summary>
                /// A radio button that writes its state into the question when the user checks it,
                /// and follows the question's AnswerState back when it changes elsewhere. A counter
                /// and a flag stop these two directions from feeding each other.
                /// </summary>
                private sealed class AnswerOption : RadioButton
                {
                    public AnswerOption(string groupName, IQuestion question, AnswerState state)
                    {
                        this.question = question;
                        this.state = state;
                        this.GroupName = groupName;
                        // On any property change of the question, the check mark is recomputed.
                        // setFromEventStack is raised meanwhile, so the resulting OnChecked does
                        // not write the value back.
                        if (question is System.ComponentModel.INotifyPropertyChanged notifier)
                        {
                            notifier.PropertyChanged += (s, e) =>
                            {
                                Interlocked.Increment(ref setFromEventStack);
                                try
                                {
                                    if (suppressNextChecked)
                                        IsChecked = false;
                                    else
                                        IsChecked = question.AnswerState == state;
                                }
                                catch
                                {
                                    throw;
                                }
                                finally
                                {
                                    Interlocked.Decrement(ref setFromEventStack);
                                }
                            };
                        }
                        // Set after the handler is attached and before any user click;
                        // setFromEventStack is zero here, so OnChecked writes the same state back
                        // to the question.
                        if (question.AnswerState == state)
                        {
                            IsChecked = true;
                        }
                        this.HorizontalAlignment = HorizontalAlignment.Center;
                        this.VerticalAlignment = VerticalAlignment.Center;
                    }
                    private readonly IQuestion question;
                    private readonly AnswerState state;
                    /// <summary>
                    /// Above zero while a question-driven update is setting IsChecked; changed with
                    /// Interlocked and read in OnChecked.
                    /// </summary>
                    private int setFromEventStack;
                    /// <summary>
                    /// Set during a Ctrl+click clear so checked and unchecked callbacks raised by
                    /// that clear skip their normal handling.
                    /// </summary>
                    private bool suppressNextChecked;
                    /// <summary>
                    /// A single Ctrl+click clears the question's answer to zero and marks the event
                    /// handled, so the radio button does not check itself.
                    /// </summary>
                    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
                    {
                        if (e.ClickCount == 1 && Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            suppressNextChecked = true;
                            question.AnswerState = 0;
                            IsChecked = false;
                            suppressNextChecked = false;
                            e.Handled = true;
                            return;
                        }
                        base.OnPreviewMouseLeftButtonDown(e);
                    }
                    /// <summary>
                    /// Only a user-driven check, with no question update in progress, writes this
                    /// option's state into the question.
                    /// </summary>
                    protected override void OnChecked(RoutedEventArgs e)
                    {
                        if (suppressNextChecked)
                        {
                            suppressNextChecked = false;
                            base.OnChecked(e);
                            return;
                        }

                        if (setFromEventStack == 0)
                        {
                            if (IsChecked == true)
                            {
                                question.AnswerState = state;
                            }
                        }
                        base.OnChecked(e);
                    }
                    protected override void OnUnchecked(RoutedEventArgs e)
                    {
                        if (suppressNextChecked)
                        {
                            suppressNextChecked = false;
                            base.OnUnchecked(e);
                            return;
                        }

                        base.OnUnchecked(e);
                    }
                }
                /// <summary>
                /// A question's text block, its question and its note blocks, kept together in
                /// questionsBlocks.
                /// </summary>
                private sealed record QuestionBlock(CeTextBlock TextBlock, IQuestion Question, IReadOnlyList<MigrationTextBlock> MigrationTextBlocks);

                /// <summary>
                /// A note block and the note text it shows.
                /// </summary>
                private sealed record MigrationTextBlock(TextBlock TextBlock, TString MigrationText);

                /// <summary>
                /// One mapped question: its DataId and the three answer options in Yes, No, NA
                /// order.
                /// </summary>
                private sealed record QuestionDataAndOptions(IQuestion Question, DataId DataId, IReadOnlyList<KeyValuePair<AnswerState, AnswerOption>> Options);

                private sealed class QuestionDataToControlHandler : IDataHandlingContent<DataId>
                {
                    /// <summary>
                    /// Keyed with DataIdComparer. ToDictionary throws if two questions map to equal
                    /// DataIds.
                    /// </summary>
                    private readonly Dictionary<DataId, QuestionDataAndOptions> questionsById;

                    public QuestionDataToControlHandler(DocumentHandle documentHandle, IReadOnlyList<QuestionDataAndOptions> questions)
                    {
                        questionsById = questions.ToDictionary(x => x.DataId, x => x, DataIdComparer.Instance);
                        Handle = documentHandle;
                    }

                    /// <summary>
                    /// Returns the option matching the current answer, or the first option (Yes)
                    /// when no option matches, as for an unanswered question. Unknown ids give
                    /// null.
                    /// </summary>
                    private AnswerOption GetControl(DataId dataId)
                    {
                        if (questionsById.TryGetValue(dataId, out var model))
                        {
                            var c = model.Options.Where(x => x.Key == model.Question.AnswerState).ToArray();
                            if (c.Length == 0) return model.Options.First().Value;
                            return c[0].Value;
                        }
                        return null;
                    }

                    #region IDataHandlingContent<DataId> Members

                    public DocumentHandle Handle { get; }

                    /// <summary>
                    /// Uses the first question's first option as the probe. Outside a window
                    /// nothing is visible; inside, the second flag is true when any TabItem on its
                    /// parent path is not selected.
                    /// </summary>
                    ContentVisibility IDataHandlingContent.GetVisibility()
                    {
                        var cb = questionsById.Values.First().Options.First().Value;
                        if (cb.IsPlacedInWindow())
                        {
                            var parents = cb.GetParentPath();
                            return new ContentVisibility(true, parents.OfType<TabItem>().Any(x => x.IsSelected == false));
                        }
                        return new ContentVisibility(false, false);
                    }

                    /// <summary>
                    /// Highlights the option chosen by GetControl; returns false when the id is not
                    /// handled here.
                    /// </summary>
                    bool IDataHandlingContent<DataId>.Highlight(DataId data, IContentHighlightInformation highlightInformation)
                    {
                        var item = GetControl(data);
                        item?.HighlightElement(highlightInformation);
                        return item is not null;
                    }

                    bool IDataHandlingContent<DataId>.IsHandling(DataId data)
                    {
                        return questionsById.ContainsKey(data);
                    }

                    /// <summary>
                    /// Focuses the option and brings it into view; returns false for ids this
                    /// handler does not map.
                    /// </summary>
                    bool IDataHandlingContent<DataId>.SetFocus(DataId data)
                    {
                        var item = GetControl(data);
                        item?.FocusAndMakeVisible();
                        return item is not null;
                    }

                    #endregion
                }
            }
        }

        #endregion
    }
}
