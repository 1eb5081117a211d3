/*
 * Builds the measure plan view: a vertical list of bordered blocks, one for each consecutive run
 * of filtered and sorted measures that share a plan item. The factory only passes its four
 * dependencies into the private editor. The editor listens to the controller's items, each risk
 * source's measure collection and each measure's Type property, and batches these changes into one
 * UpdateContent call on the dispatcher. UpdateContent filters, adds comment measures, sorts,
 * groups, and then hands the result to Util.PopulateStackPanel. Each RiskSourceBlock starts as an
 * empty 300-pixel placeholder and builds its real content only when its VirtualVisualElement loads
 * it, either by coming into view or by a background timer that loads blocks in small batches.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Risks.Editor;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Measures.Editor;

[AutoRegister]
public sealed partial class MeasurePlanItemEditorFactory : IMeasurePlanItemEditorFactory
{
    /// <summary>
    /// Each dependency is held in one of these holders, and its Instance is read only when Create
    /// runs, not when the factory is built.
    /// </summary>
    private readonly IC<IUITranslator> translator;
    private readonly IC<IMeasurePlanMeasureEditorFactory> measureEditorFactory;
    private readonly IC<IRiskAssessmentButtonFactory> riskAssessmentButtonFactory;
    private readonly IC<IPropertyMetadataResolverManager> propertyMetadataResolver;

    public MeasurePlanItemEditorFactory(IC<IUITranslator> translator, IC<IMeasurePlanMeasureEditorFactory> measureEditorFactory, IC<IRiskAssessmentButtonFactory> riskAssessmentButtonFactory, IC<IPropertyMetadataResolverManager> propertyMetadataResolver)
    {
        this.translator = translator;
        this.measureEditorFactory = measureEditorFactory;
        this.riskAssessmentButtonFactory = riskAssessmentButtonFactory;
        this.propertyMetadataResolver = propertyMetadataResolver;
    }

    /// <summary>
    /// Each call returns a new, independent editor for the given controller, using the current
    /// Instance of every holder.
    /// </summary>
    IMeasurePlanItemEditor IMeasurePlanItemEditorFactory.Create(IMeasurePlanItemEditorController controller)
        => new MeasurePlanItemsBlockEditor(controller, translator.Instance, measureEditorFactory.Instance, riskAssessmentButtonFactory.Instance, propertyMetadataResolver.Instance);

    private sealed partial class MeasurePlanItemsBlockEditor : Border, IMeasurePlanItemEditor, ITranslatableContent, IDisposable
    {
        /// <summary>
        /// The only child of this Border; UpdateContent fills and reorders its RiskSourceBlock
        /// children.
        /// </summary>
        private readonly StackPanel content;
        private readonly IMeasurePlanItemEditorController controller;
        private readonly IUITranslator translator;
        private readonly IMeasurePlanMeasureEditorFactory measureEditorFactory;
        private readonly IRiskAssessmentButtonFactory riskAssessmentButtonFactory;
        private readonly IPropertyMetadataResolverManager propertyMetadataResolver;
        /// <summary>
        /// True while an UpdateContent call is queued on the dispatcher, so that a burst of change
        /// events leads to just one rebuild.
        /// </summary>
        private bool updateScheduled;
        /// <summary>
        /// Sort state starts ascending; sortOrder and sortDateFormat keep their default enum values
        /// until UpdateSortOrder is called.
        /// </summary>
        private bool sortAscending = true;
        /// <summary>
        /// Starts as the controller's filter and is replaced by UpdateFilter; UpdateContent reads
        /// it on every rebuild.
        /// </summary>
        private IMeasuresFilterService filter;
        private MeasureSortOrder sortOrder;
        private SortingDateFormat sortDateFormat;
        // VirtualVisualElement lazy loading fields
        private DispatcherTimer? updateTimer = null;
        /// <summary>
        /// The background timer ticks about 25 times a second while blocks are still waiting to
        /// load.
        /// </summary>
        private const int LAZY_LOAD_UPDATE_INTERVAL_MS = 40;
        private const int LAZY_LOAD_NUM_ITEMS_TO_LOAD_EACH_TIME = 1;

        public MeasurePlanItemsBlockEditor(IMeasurePlanItemEditorController controller, IUITranslator translator, IMeasurePlanMeasureEditorFactory measureEditorFactory, IRiskAssessmentButtonFactory riskAssessmentButtonFactory, IPropertyMetadataResolverManager propertyMetadataResolver)
        {
            this.controller = controller;
            this.translator = translator;
            this.measureEditorFactory = measureEditorFactory;
            this.riskAssessmentButtonFactory = riskAssessmentButtonFactory;
            this.propertyMetadataResolver = propertyMetadataResolver;
            // The filter must be set before UpdateContent runs below, because the first build
            // already filters with it.
            this.filter = controller.Filter;
            this.content = new StackPanel
            {
                Orientation = Orientation.Vertical 
            };
            Child = this.content;
            // The first build happens before any change handlers are attached, so it runs once
            // directly rather than through ScheduleUpdate.
            this.UpdateContent();
            this.controller.Items.CollectionChanged += OnCollectionChanged;
            // Attaches the measure-level handlers for the items that exist now;
            // OnCollectionChanged and OnMeasuresChanged attach them again for items added later.
            this.RebindEvents();
            // Always start measure plan in lazy loading mode
            this.updateTimer = new DispatcherTimer(DispatcherPriority.Background, this.Dispatcher);
            this.updateTimer.Interval = TimeSpan.FromMilliseconds(LAZY_LOAD_UPDATE_INTERVAL_MS); // Update each LAZY_LOAD_UPDATE_INTERVAL_MS ms 
            this.updateTimer.Tick += (s, e) => {
                LoadVirtualizedItem();
            };
            // The timer is started only once the editor is in the visual tree, because
            // LoadVirtualizedItem does nothing before IsLoaded is true.
            this.Loaded += (s, e) => { 
                this.updateTimer.Start(); // Timer not with filter state but set up in loaded event
            };
        }

        /// <summary>
        /// Called on each timer tick; it walks the blocks in display order and asks each one to
        /// load itself, and stops the timer once a full pass loads nothing.
        /// </summary>
        private void LoadVirtualizedItem()
        {
            if (this.IsLoaded)
            {
                var itemsLoadedThisRound = 0;
                // Blocks that are already loaded are passed over in the count, so every tick moves
                // on to the next unloaded blocks near the top.
                foreach (var item in this.content.GetChildren().OfType<RiskSourceBlock>())
                {
                    // A true result from LoadVirtualElement counts as a block that loaded in this
                    // round.
                    if (item.LoadVirtualElement())
                    {
                        itemsLoadedThisRound++;
                    }

                    // The check runs after the increment, so with the constant at 1 the loop
                    // breaks only when the count reaches 2; for example, with three unloaded
                    // blocks the first tick loads two of them and the next tick loads the third.
                    if (itemsLoadedThisRound > LAZY_LOAD_NUM_ITEMS_TO_LOAD_EACH_TIME)
                    {
                        break;
                    }
                }
                // A pass with no loads means that every block is loaded, so the timer stops;
                // scrolling can still load a block through its VirtualVisualElement.
                if (itemsLoadedThisRound == 0)
                {
                    this.updateTimer.Stop();
                }
            }
        }

        /// <summary>
        /// A change to the plan item list may bring in new risk sources, so handlers are attached
        /// again before the view is rebuilt.
        /// </summary>
        private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs args)
        {
            RebindEvents();
            ScheduleUpdate();
        }

        /// <summary>
        /// Removing each handler before adding it keeps one subscription per collection and
        /// measure, however often this runs; for example, three calls still leave OnMeasuresChanged
        /// attached once to each measure collection.
        /// </summary>
        private void RebindEvents()
        {
            foreach (var item in controller.Items)
            {
                item.RiskSource.Measures.CollectionChanged -= OnMeasuresChanged;
                item.RiskSource.Measures.CollectionChanged += OnMeasuresChanged;
                foreach (var measure in item.RiskSource.Measures)
                {
                    measure.PropertyChanged -= OnMeasureTypeChanged;
                    measure.PropertyChanged += OnMeasureTypeChanged;
                }

            }
        }

        /// <summary>
        /// Only a change of measure type triggers a rebuild, because the type decides whether a
        /// measure counts as a comment and so whether it passes the filters; other property changes
        /// are left to the measure editors.
        /// </summary>
        private void OnMeasureTypeChanged(object? sender, PropertyChangedEventArgs arg)
        {
            if (arg.PropertyName == nameof(IMeasure.Type))
            {
                ScheduleUpdate();
            }
        }

        /// <summary>
        /// New measures need their own PropertyChanged handler, which is why the handlers are
        /// attached again before the rebuild.
        /// </summary>
        private void OnMeasuresChanged(object? sender, NotifyCollectionChangedEventArgs args)
        {
            RebindEvents();
            ScheduleUpdate();
        }

        /// <summary>
        /// Merges many notifications into one deferred UpdateContent; for example, three measures
        /// added in one operation queue a single rebuild.
        /// </summary>
        private void ScheduleUpdate()
        {
            if (!this.updateScheduled)
            {
                this.updateScheduled = true;
                this.Dispatcher.BeginInvoke(() =>
                {
                    // The flag is cleared before the rebuild, so a change raised during
                    // UpdateContent can queue a further update.
                    this.updateScheduled = false;
                    UpdateContent();
                });
            }
        }

        /// <summary>
        /// Splits the array into runs of consecutive elements with the same key, keeping the input
        /// order; for keys A, A, B, A the result is [A, A], [B], [A], so equal keys that are not
        /// next to each other end up in separate groups.
        /// </summary>
        private List<List<MeasureWithParent>> GroupAdjacentElementsBy<TKey>(MeasureWithParent[] list, Func<MeasureWithParent, TKey> getKey)
        {
            var retLists = new List<List<MeasureWithParent>>();
            MeasureWithParent? lastElement = null;
            foreach(var item in list)
            {
                // The casts to object make this a reference comparison, so a new group starts
                // whenever the key is a different instance, even if it is equal by value; the
                // first element always opens the first group.
                if (lastElement == null || (object)getKey(lastElement) != (object)getKey(item))
                {
                    retLists.Add(new List<MeasureWithParent>());
                }
                // The element always goes into the newest group, which the check above has just
                // created if the key changed.
                retLists[retLists.Count - 1].Add(item);
                lastElement = item;
            }
            return retLists;
        }

        /// <summary>
        /// Rebuilds the whole block list from the current items, filter and sort settings, then
        /// lets PopulateStackPanel reuse or replace the existing block controls.
        /// </summary>
        private void UpdateContent()
        {
            // Update Filters
            List<MeasureWithParent> sortedMeasureList = new List<MeasureWithParent>();
            // A measure is kept only when both its risk source passes the hazard filter and the
            // measure itself passes the measure filter.
            foreach (var item in this.controller.Items) {
                foreach (var measure in item.RiskSource.Measures)
                {
                    if (filter.MatchesHazard(item.RiskSource) && filter.MatchesMeasure(measure))
                    {
                        sortedMeasureList.Add(new MeasureWithParent(measure, item.RiskSource, item));
                    }
                }
            }

            // When any filter other than the comment filter is active, comment measures of the
            // risk sources that still show up are added back, so that comments stay next to the
            // matching measures.
            if ( ! filter.AreAllNonCommentFiltersInActive())
            {
                // Comments count as shown either when the comment filter is on or when the measure
                // type filter is set to Comment.
                var showCommentsEffectivelyActive = filter.ShowCommentsFilter.IsActive
                                                    || (filter.MeasureType.IsActive 
                                                        && filter.MeasureType.Type == MeasureType.Comment);

                // 1. Group MeasureRiskSources by RiskSource
                var groupedByRisk = sortedMeasureList.GroupBy(x => x.riskSource);

                // Only risk sources with at least one matching measure form a group, so comments
                // are never added for a risk source that the filters removed entirely.
                foreach (var group in groupedByRisk)
                {
                    // The first MeasurePlanItem associated with this group (if any)
                    var representativePlanItem = group.FirstOrDefault();

                    // Loop over all of this RiskSource's Measures, but only take Comment-type ones
                    var commentMeasures = group.Key.Measures.Where(
                        m => showCommentsEffectivelyActive && m.Type == MeasureType.Comment);

                    // Add these Comment measures to the list with a pointer to
                    // the same RiskSource but using the representative MeasurePlanItem
                    foreach (var commentMeasure in commentMeasures)
                    {
                        // A group from GroupBy always has at least one element, so the
                        // representative entry is never null here; for example, a risk source with
                        // one matching measure and two comments gains two entries that both point
                        // to that measure's plan item.
                        sortedMeasureList.Add(new MeasureWithParent(commentMeasure, group.Key, representativePlanItem.measurePlanItem));
                    }
                }
            }

            // Actual sorting action
            var measures = MeasureSorting.SortMeasures(sortedMeasureList.ToArray(), sortOrder, sortAscending, sortDateFormat);

            // Grouping of risk-sources
            var groupresult = this.GroupAdjacentElementsBy<IMeasurePlanItem>(measures, m => m.measurePlanItem);

            // Remapping to MeasurePlanRiskSource
            var measurePlanRiskSourceList = new List<MeasurePlanRiskSource>();
            // After sorting, the measures are split into runs by plan item instance; if sorting
            // gives A1, B1, A2, plan item A produces two separate blocks, each with only its own
            // run of measures.
            foreach (var group in groupresult)
            {
                // Every element of a run has the same plan item, so the first one supplies the
                // schema item, parent risk item and risk source for the new block item.
                var planRiskSource = group[0].measurePlanItem;
                var measureList = group.Select(x => x.measure).ToList();
                var myRiskSource = new MeasurePlanRiskSource(planRiskSource.SchemaItem, planRiskSource.ParentRiskItem, 
                    planRiskSource.RiskSource, measureList);
                measurePlanRiskSourceList.Add(myRiskSource);
            }

            // The blocks are matched by their Item through MeasurePlanRiskSourceComparer, so
            // blocks that the comparer treats as equal can be kept across rebuilds instead of
            // being recreated.
            IMeasurePlanItem[] measuresArr = measurePlanRiskSourceList.ToArray();

            // List item generation for controller
            Util.PopulateStackPanel(this.content, measuresArr,
                item => new RiskSourceBlock(item, filter, controller, translator, propertyMetadataResolver ,measureEditorFactory, riskAssessmentButtonFactory),
                block => block.Item,
                comparer: new MeasurePlanRiskSourceComparer()
            );

            // Visibility is refreshed on every block after the rebuild, including blocks that were
            // reused.
            foreach (var item in this.content.GetChildren().OfType<RiskSourceBlock>())
            {
                item.UpdateVisibility();
            }
        }

        FrameworkElement IMeasurePlanItemEditor.Element => this;

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Passes the language change on to each block; blocks that are not yet loaded skip it and
        /// update their text when they load.
        /// </summary>
        public void UpdateLanguage()
        {
            foreach (var item in this.content.GetChildren().OfType<RiskSourceBlock>())
            {
                item.UpdateLanguage();
            }
        }

        /// <summary>
        /// Each block stores the new filter before the rebuild, so blocks that are kept and later
        /// loaded use it; the rebuild then picks which measures appear at all.
        /// </summary>
        public void UpdateFilter(IMeasuresFilterService filter)
        {
            this.filter = filter;
            foreach (var item in this.content.GetChildren().OfType<RiskSourceBlock>())
            {
                item.UpdateFilter(filter);
            }
            UpdateContent();
        }

        /// <summary>
        /// Stores all three sort settings and rebuilds at once; nothing is checked against the
        /// previous values, so every call leads to a full UpdateContent.
        /// </summary>
        public void UpdateSortOrder(MeasureSortOrder sortOrder, bool sortAscending, SortingDateFormat sortDateFormat)
        {
            this.sortOrder = sortOrder;
            this.sortAscending = sortAscending;
            this.sortDateFormat = sortDateFormat;
            UpdateContent();
        }

        /// <inheritdoc cref="IMeasurePlanItemEditor.UpdateSortOrder(MeasureSortOrder, bool)" />
        public void UpdateSortOrder(MeasureSortOrder sortOrder, bool sortAscending)
        {
            this.sortOrder = sortOrder;
            this.sortAscending = sortAscending;
            // This overload leaves the date format as last set, or at its default if it was never
            // set.
            this.sortDateFormat = this.sortDateFormat;
            UpdateContent();
        }

        /// <summary>
        /// One shared light grey brush for the overview grids of all blocks.
        /// </summary>
        private static readonly Brush riskSourceGridBg = new SolidColorBrush(Color.FromRgb(242, 242, 242));

        private sealed partial class RiskSourceBlock : Border, IDisposable, ITranslatableContent
        {
            private readonly IPropertyMetadataResolverManager propertyMetadataResolver;
            private readonly IUITranslator translator;
            private readonly IMeasurePlanItemEditorController controller;
            private readonly IMeasurePlanMeasureEditorFactory measureEditorFactory;
            private readonly IRiskAssessmentButtonFactory riskAssessmentButtonFactory;
            private readonly Border headerBorder;
            /// <summary>
            /// Created in ReBindContent only when the block loads; until then it and the header
            /// text blocks below are unset, which is why UpdateLanguage and UpdateFilter check
            /// contentLoaded first.
            /// </summary>
            private IMeasurePlanMeasureEditor measuresEditor;
            private IMeasuresFilterService filterConfig;
            private CeTextBlockTranslatable headerZone;
            private CeTextBlockTranslatable headerHazard;
            private CeTextBlockTranslatable headerCause;
            private CeTextBlockTranslatable headerHarm;
            private CeTextBlockTranslatable assessBeforeHeader;
            private CeTextBlockTranslatable assessAfterHeader;
            private CeTextBlockTranslatable proposedMeasuresHeader;
            /// <summary>
            /// The block item for this run of measures; the parent editor uses it to match blocks
            /// when it repopulates the panel.
            /// </summary>
            public IMeasurePlanItem Item { get; }

            private readonly CeTextBlock riskItemHeader;
            private IRiskAssessmentButton assessBefore;
            private IRiskAssessmentButton assessAfter;
            private Image imgRiskTrend;

            /// <summary>
            /// Delays building the block content until the block comes into view or ForceLoad is
            /// called.
            /// </summary>
            private readonly VirtualVisualElement<RiskSourceBlock> virtualElement;
            /// <summary>
            /// Set by RenderContent; it guards every method that touches controls built in
            /// ReBindContent.
            /// </summary>
            private bool contentLoaded = false;

            /// <summary>
            /// Builds only the header bar right away; the risk source grid, assessments and
            /// measures editor are built later in RenderContent when the virtual element loads.
            /// </summary>
            public RiskSourceBlock(IMeasurePlanItem item,
                IMeasuresFilterService filterConfig,
                IMeasurePlanItemEditorController controller,
                IUITranslator translator,
                IPropertyMetadataResolverManager propertyMetadataResolver,                
                IMeasurePlanMeasureEditorFactory measureEditorFactory,
                IRiskAssessmentButtonFactory riskAssessmentButtonFactory)
            {
                this.propertyMetadataResolver = propertyMetadataResolver;
                this.filterConfig = filterConfig;
                this.translator = translator;
                this.controller = controller;
                this.measureEditorFactory = measureEditorFactory;
                this.riskAssessmentButtonFactory = riskAssessmentButtonFactory;
                Item = item;

                // The border, corner radius and the header's top corners all take their values
                // from the same theme style, so they always match.
                var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MeasurePlanEditor_ItemBorder);
                this.BorderBrush = style.Layout.BorderBrush;
                this.BorderThickness = new Thickness(style.Layout.BorderThickness);
                this.Margin = new Thickness(0, 0, 20, 65);
                this.Padding = new Thickness(0, 0, 0, 12);
                this.CornerRadius = new CornerRadius(style.Layout.CornerRadius);

                var openMetadataEditor = new SmallImageButton(IconResources.GetIcon(IconEnum.MetaData), translator, TString.Empty, CeVisualElement.MetadataEdit_OpenButton)
                {
                    Margin = new Thickness(10, 2, 2, -4)
                };
                // The metadata button and the title text both navigate to the risk item, and a
                // message box appears only when navigation gives a false result and carries a
                // non-empty message.
                openMetadataEditor.Click += (s, e) => { 
                    this.controller.NavigateToRiskItem(item.SchemaItem.Id)
                           .AddCallback(r => {
                               if (!r && !r.Message.IsNullOrEmpty())
                               {
                                   CeMessageBox.Show(r.Message, translator);
                               }
                           });
                };

                var riskItemHeaderStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MeasurePlanEditor_ItemText);
                // The placeholder text stays until UpdateLanguage fills in the real title after
                // the block loads.
                this.riskItemHeader = new CeTextBlock(CeVisualElement.MeasurePlanEditor_ItemText, "<RiskItemTitle>")
                {
                    Cursor = Cursors.Hand
                };
                this.riskItemHeader.MouseDown += (s, e) => {
                    this.controller.NavigateToRiskItem(item.SchemaItem.Id)
                       .AddCallback(r => {
                           if (!r && !r.Message.IsNullOrEmpty())
                           {
                               CeMessageBox.Show(r.Message, translator);
                           }
                       });
                };

                var riskSourceHeader = new StackPanel { 
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center
                };
                riskSourceHeader.Children.Add(this.riskItemHeader);
                riskSourceHeader.Children.Add(openMetadataEditor);

                // LastChildFill makes the last child added, the risk source header, fill the width
                // left over beside the flag buttons.
                var flagsPanel = new DockPanel()
                {
                    LastChildFill = true
                };

                // Only the top two corners are rounded, so the header bar sits flush on the
                // content below it.
                this.headerBorder = new Border()
                {
                    CornerRadius = new CornerRadius(
                        style.Layout.CornerRadius, style.Layout.CornerRadius, 0, 0 // TopLeft, TopRight, BottomRight and BottomLeft corner radius 
                     ),
                    Background = riskItemHeaderStyle.ColorMap.Get(WpfControlState.Default).Background.ToBrush(),
                    Child = flagsPanel,
                };

                var flags = new StackPanel
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Orientation = Orientation.Horizontal,
                    Margin = new Thickness(12, 0, 12, 0)
                };

                // Three toggle buttons, each 28 by 28 pixels; the last one, More, has a right
                // margin of 20 instead of 5 so it keeps clear of the block edge.
                var flagButtonSide = 28;
                foreach (var flagGlyph in new[] {
                    AlertFlagEnum.Question,
                    AlertFlagEnum.Exclaimation,
                    AlertFlagEnum.More})
                {
                    // The foreground brush of the header style colours the flag glyphs, so they
                    // match the header text.
                    flags.Add(new AlertFlagToggleButton(
                        new AlertFlagToggleButtonController(item, flagGlyph, riskItemHeaderStyle.ColorMap.Get(WpfControlState.Default).Foreground.ToBrush()) )
                    {
                        Margin = new Thickness(
                            left: 0,
                            top: 8,
                            right: flagGlyph == AlertFlagEnum.More ? 20 : 5,
                            bottom: 0)
                    }).SetExactSize(flagButtonSide, flagButtonSide);
                }

                // The flags are added before the header so that the header is the last child and
                // fills the remaining space; the docks below put the flags on the right and the
                // header on the left.
                flagsPanel.Children.Add(
                    flags
                );
                flagsPanel.Children.Add(
                    riskSourceHeader
                );

                DockPanel.SetDock(riskSourceHeader, Dock.Left);
                DockPanel.SetDock(flags, Dock.Right);

                // Reserves height for the unloaded block, so the list has a sensible size and
                // scroll range before the content exists; the load callback resets it to 0.
                this.MinHeight = 300;

                // The load callback builds the content first, because the language, filter and
                // visibility updates that follow need the controls it creates.
                this.virtualElement = new VirtualVisualElement<RiskSourceBlock>(this, () =>
                {
                    // This gets called by the VirtualVisualElement if the element gets into view
                    this.RenderContent();
                    this.MinHeight = 0;
                    this.UpdateLanguage();
                    // Applies the filter that was stored while the block was not yet loaded.
                    if (this.filterConfig != null)
                    {
                        this.UpdateFilter(this.filterConfig);
                    }
                    this.UpdateVisibility();
                });
            }

            /// <summary>
            /// Used by the parent's timer to load blocks that are not in view; the returned value
            /// is counted as a load in that round.
            /// </summary>
            public bool LoadVirtualElement()
            {
                return this.virtualElement.ForceLoad();
            }

            /// <summary>
            /// The filter is always stored, but it is only passed to the measures editor when one
            /// exists and the block is in view; otherwise the load callback applies it later.
            /// </summary>
            public void UpdateFilter(IMeasuresFilterService filterConfig)
            {
                this.filterConfig = filterConfig;

                if (this.virtualElement.IsInView && this.contentLoaded)
                {
                    this.measuresEditor.UpdateFilter(filterConfig);
                }
            }

            /// <summary>
            /// Runs on any change to the risk source's measures, additions and removals alike, and
            /// shows the after-assessment button only while this block's item has at least one
            /// measure.
            /// </summary>
            private void OnMeasureAdded(object? sender, NotifyCollectionChangedEventArgs args)
            {
                this.assessAfter.Element.SetVisibility(Item.Measures.Any());
            }

            /// <summary>
            /// Refreshes the trend icon only for changes to the before and after assessments or to
            /// their factors, and only once the block has built the icon.
            /// </summary>
            private void OnMeasureChanged(object? sender, PropertyChangedEventArgs e)
            {
                var watchedProperties = new[] { 
                    nameof(IRiskSource.AfterAssessment),
                    nameof(IRiskSource.BeforeAssessment),
                    nameof(IRiskAssessment.Occurance),
                    nameof(IRiskAssessment.Avoidance),
                    nameof(IRiskAssessment.Exposure),
                    nameof(IRiskAssessment.Severity) ,
                    nameof(IRiskAssessment.LessThan10MinExposure) 
                };

                if (this.contentLoaded && watchedProperties.Contains(e.PropertyName))
                {
                    this.UpdateRiskTrend();
                }
            }

            public void Dispose()
            {
                
            }

            /// <summary>
            /// Does nothing until the block is loaded and in view; the load callback calls it
            /// again, so text is still correct when content appears later.
            /// </summary>
            public void UpdateLanguage()
            {
                if (this.virtualElement.IsInView && this.contentLoaded)
                {
                    var riskItem = this.Item.ParentRiskItem;
                    // With DisplayNumber set, the title gets the schema number, a space and the
                    // translated title, for example "4.2 Title"; otherwise it is just the
                    // translated title.
                    this.riskItemHeader.Text = riskItem.DisplayNumber
                        ? string.Join(" ", riskItem.SchemaItem.Number, riskItem.Title.Translate(translator))
                        : riskItem.Title.Translate(translator);

                    this.assessBefore.UpdateLanguage();
                    this.assessAfter.UpdateLanguage();

                    this.assessBeforeHeader.UpdateLanguage();
                    this.assessAfterHeader.UpdateLanguage();
                    this.proposedMeasuresHeader.UpdateLanguage();

                    // The four column headers are looked up again, so a property name given
                    // through metadata follows the current language.
                    this.headerZone.Text = propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Zone)).Translate(translator);
                    this.headerHazard.Text = propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Source)).Translate(translator);
                    this.headerCause.Text = propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Cause)).Translate(translator);
                    this.headerHarm.Text = propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Consequence)).Translate(translator);

                    // measuresEditor needs to update language on language changes
                    this.measuresEditor.UpdateLanguage();

                }
            }

            /// <summary>
            /// Callable only after the block has loaded, because the measures editor is created in
            /// ReBindContent.
            /// </summary>
            public void UpdateContent()
            {
                this.measuresEditor.UpdateContent();
            }

            /// <summary>
            /// Compares the risk figures before and after the measures: lower after gives a green
            /// smile, higher after gives a full-opacity red angry face, and equal figures keep the
            /// half-transparent dark orange default icon.
            /// </summary>
            private void UpdateRiskTrend()
            {
                var risk = Item.RiskSource;

                // Hidden, unlike Collapsed, keeps the icon's space in the layout, so the
                // assessment column does not move when an assessment is missing.
                if (risk.BeforeAssessment.IsNullOrEmpty() || risk.AfterAssessment.IsNullOrEmpty())
                {
                    imgRiskTrend.Visibility = Visibility.Hidden; // hide completely if ...
                    return;
                }
                else
                {
                    imgRiskTrend.Visibility = Visibility.Visible; // ... show
                }

                // Default icon
                IconEnum iconSymbol = IconEnum.TextResizingHoriz;
                // The colour picks which tinted variant of the icon bitmap is drawn.
                Color color = Colors.DarkOrange; // Color is used to get the correct icon variation
                int size = 28;
                double opacity = 0.5;

                // Smile ?
                if (risk.AfterAssessment.GetRiskFigure() < risk.BeforeAssessment.GetRiskFigure())
                {
                    iconSymbol = IconEnum.SentimentSmileMo;
                    color = Colors.Green;

                }
                // Sad ?
                else if (risk.AfterAssessment.GetRiskFigure() > risk.BeforeAssessment.GetRiskFigure())
                {
                    iconSymbol = IconEnum.SentimentAngryMo;
                    color = Colors.Red;
                    opacity = 1.0;
                    size = 28;
                }

                // The bitmap is rendered at the chosen size, and the Image is set to that same
                // size so it is not scaled.
                imgRiskTrend.Source = IconResources.GetIcon(iconSymbol).GetBitmap(size, color);
                imgRiskTrend.Height = size;
                imgRiskTrend.Width = size;
                imgRiskTrend.Opacity = opacity;
            }

            /// <summary>
            /// Builds the controls, then attaches the change handlers, so the handlers never run
            /// against unbuilt controls.
            /// </summary>
            private void RenderContent()
            {
                this.ReBindContent();
                this.assessAfter.Element.SetVisibility(Item.Measures.Any());
                // Set before the handlers are attached, because OnMeasureChanged checks this flag
                // before it touches the trend icon.
                this.contentLoaded = true;

                Item.RiskSource.Measures.CollectionChanged += OnMeasureAdded;
                Item.RiskSource.PropertyChanged += OnMeasureChanged;

                this.UpdateRiskTrend();
                this.UpdateVisibility();
            }

            /// <summary>
            /// Builds the block body: an outer grid with a 150-pixel image column, a star-sized
            /// details column and a 120-pixel assessment column, wrapped under the header bar.
            /// </summary>
            private void ReBindContent()
            {
                /*
                    ------------------------- OverviewPart Risk Source -------------------------
                */

                var overviewRiskSourceGrid = new Grid()
                {
                    Background = riskSourceGridBg,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength( 150, GridUnitType.Pixel ) }, // Images
                        new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) }, // Risk source details
                        new ColumnDefinition { Width = new GridLength( 120, GridUnitType.Pixel ) }, // Assessments
                    }
                };
                // Sub-grid with columns in the ratio 1.2 : 3 : 3 : 3.3 for zone, hazard source,
                // cause and consequence; row 0 holds headers, row 1 values, row 2 the measures
                // header and row 3 the measures editor.
                var overviewRiskSourceGridSub = new Grid()
                {
                    Background = riskSourceGridBg,
                    VerticalAlignment = VerticalAlignment.Top,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength( 1.2, GridUnitType.Star ) }, // Zone
                        new ColumnDefinition { Width = new GridLength( 3, GridUnitType.Star ) }, // Source : Hazard
                        new ColumnDefinition { Width = new GridLength( 3, GridUnitType.Star ) },
                        new ColumnDefinition { Width = new GridLength( 3.3, GridUnitType.Star ) },
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                // Hazard & consequence overview
                var surroundingOverviewPanel = new StackPanel();
                surroundingOverviewPanel.Children.Add(this.headerBorder);
                surroundingOverviewPanel.Children.Add(overviewRiskSourceGrid);
                // Replacing the border's child swaps the placeholder layout, which held only the
                // header, for the full layout that now has the header on top.
                this.Child = surroundingOverviewPanel;

                // This white framed box and the measures editor share row 3 across all four
                // columns; the box is added first, so the editor draws on top of it as its
                // background.
                overviewRiskSourceGridSub.AddElement(new Border()
                {

                    Background = Brushes.White,
                    Padding = new Thickness(8),
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(4),
                }, column: 0, row: 3, columnSpan: 4);

                // Zone
                this.headerZone = new CeTextBlockTranslatable(CeVisualElement.MeasurePlanEditor_ItemContentHeader, propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Zone)), translator);
                overviewRiskSourceGridSub.AddElement(this.headerZone, column: 0, row: 0);
                this.headerHazard = new CeTextBlockTranslatable(CeVisualElement.MeasurePlanEditor_ItemContentHeader, propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Source)), translator);
                overviewRiskSourceGridSub.AddElement(this.headerHazard, column: 1, row: 0);
                this.headerCause = new CeTextBlockTranslatable(CeVisualElement.MeasurePlanEditor_ItemContentHeader, propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Cause)), translator);
                overviewRiskSourceGridSub.AddElement(this.headerCause, column: 2, row: 0);
                this.headerHarm = new CeTextBlockTranslatable(CeVisualElement.MeasurePlanEditor_ItemContentHeader, propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Consequence)), translator);
                overviewRiskSourceGridSub.AddElement(this.headerHarm, column: 3, row: 0);

                // The initial text uses an empty string for null values; the bindings below then
                // keep the text in sync with later edits to the risk source.
                var fldZone = overviewRiskSourceGridSub.AddElement(new CeTextBlock(CeVisualElement.MeasurePlanEditor_ItemContentText, Item.RiskSource.Zone ?? ""), column: 0, row: 1);

                var fldSource = overviewRiskSourceGridSub.AddElement(new CeTextBlock(CeVisualElement.MeasurePlanEditor_ItemContentText, Item.RiskSource.Source ?? ""), column: 1, row: 1);

                var fldCause = overviewRiskSourceGridSub.AddElement(new CeTextBlock(CeVisualElement.MeasurePlanEditor_ItemContentText, Item.RiskSource.Cause ?? ""), column: 2, row: 1);

                var fldConsequence = overviewRiskSourceGridSub.AddElement(new CeTextBlock(CeVisualElement.MeasurePlanEditor_ItemContentText, Item.RiskSource.Consequence ?? ""), column: 3, row: 1);

                fldZone.SetBinding(TextBlock.TextProperty, new Binding(nameof(IRiskSource.Zone)));
                fldSource.SetBinding(TextBlock.TextProperty, new Binding(nameof(IRiskSource.Source)));
                fldCause.SetBinding(TextBlock.TextProperty, new Binding(nameof(IRiskSource.Cause)));
                fldConsequence.SetBinding(TextBlock.TextProperty, new Binding(nameof(IRiskSource.Consequence)));
                fldZone.DataContext = Item.RiskSource;
                fldSource.DataContext = Item.RiskSource;
                fldCause.DataContext = Item.RiskSource;
                fldConsequence.DataContext = Item.RiskSource;

                // Proposed measures header
                proposedMeasuresHeader = new CeTextBlockTranslatable(
                    CeVisualElement.MeasurePlanEditor_ItemContentSubtab,
                    propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.Measures)), translator
                );
                var measureSegmentBorder = new Border() { CornerRadius = new CornerRadius(4), Child = proposedMeasuresHeader };

                overviewRiskSourceGridSub.AddElement(measureSegmentBorder, column: 0, row: 2, columnSpan: 4);

                // Before assessment
                this.assessBefore = riskAssessmentButtonFactory.Create(new RiskAssessmentButtonController(AssessmentTypeEnum.Before, Item.RiskSource, false));

                // After assessment
                this.assessAfter = riskAssessmentButtonFactory.Create(
                    new RiskAssessmentButtonController(AssessmentTypeEnum.After, Item.RiskSource, true));
                this.assessBeforeHeader = new CeTextBlockTranslatable(CeVisualElement.MeasurePlanEditor_ItemContentHeader, propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.BeforeAssessment)), translator) { HorizontalAlignment = HorizontalAlignment.Center };
                // The top margin of 20 separates the after-assessment header from the
                // before-assessment button above it.
                this.assessAfterHeader = new CeTextBlockTranslatable(CeVisualElement.MeasurePlanEditor_ItemContentHeader, propertyMetadataResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.AfterAssessment)), translator) { HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(6,20,6,0) };

                var overviewRiskAssessmentStackPanel = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top
                };
                
                overviewRiskAssessmentStackPanel.Add(this.assessBeforeHeader);
                overviewRiskAssessmentStackPanel.Children.Add(this.assessBefore.Element);
                overviewRiskAssessmentStackPanel.Add(this.assessAfterHeader);
                // The after-assessment button sits in its own border; OnMeasureAdded and
                // RenderContent toggle the visibility of the button element itself.
                overviewRiskAssessmentStackPanel.Children.Add(new Border()
                {
                    Child = this.assessAfter.Element
                });

                this.assessBefore.Element.HorizontalAlignment = HorizontalAlignment.Center;
                this.assessAfter.Element.HorizontalAlignment = HorizontalAlignment.Center;

                // The trend image starts at 24 pixels, and UpdateRiskTrend then resizes it to the
                // icon size it picks.
                this.imgRiskTrend = new Image
                {
                    Margin = new Thickness(5, 8, 5, 8),
                    Height = 24,
                    Width = 24,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                overviewRiskAssessmentStackPanel.Children.Add(imgRiskTrend);

                // Read-only image strip capped at 100-pixel images, stacked vertically and
                // scrolling past 500 pixels of height.
                var riskSourceImages = new ImageContainerControl(){ ReadOnly=true };
                riskSourceImages.imageMaxSize = 100;
                riskSourceImages.Orientation = Orientation.Vertical;
                var icScroll = new ScrollViewer()
                {
                    Content = riskSourceImages,
                    VerticalAlignment = VerticalAlignment.Top,
                    MaxHeight = 500,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto
                };
                // The images are bound only when the scroll viewer comes into view, so a loaded
                // block does not load its images until they can be seen.
                var riskSourceImagesVe = new VirtualVisualElement<ScrollViewer>(icScroll, () =>
                {
                    riskSourceImages.DataContext = Item.RiskSource.Images;
                });
                // The measures editor gets the block's own item, so it sees only this run of
                // measures, along with the filter stored at load time and the controller's shared
                // document handles.
                this.measuresEditor = measureEditorFactory.Create(
                    new MeasurePlanMeasureEditorController(Item, filterConfig, this.controller.ImmutableDataManager, this.controller.DocumentHandle, this.controller.EditorContent)
                );
                FrameworkElement measurePartElement = this.measuresEditor.Element;
                measurePartElement.Margin = new Thickness(8, 5, 0, 8);
                overviewRiskSourceGridSub.AddElement(measurePartElement, column: 0, row: 3, columnSpan: 4);

                // The images go in the left column, the field grid with the measures in the
                // middle, and the assessments with the trend icon in the right column.
                overviewRiskSourceGrid.AddElement(icScroll, column: 0, row: 0);


                overviewRiskSourceGrid.AddElement(overviewRiskSourceGridSub, column: 1, row: 0);

                overviewRiskSourceGrid.AddElement(overviewRiskAssessmentStackPanel, column: 2, row: 0);
            }
        }
    }
}
