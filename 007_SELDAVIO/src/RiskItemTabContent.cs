/*
 * Shows one risk-item collection as an editor tab, building its visual tree only when the control
 * first gets a non-zero size or when a caller forces a load. Loading groups the collection's risk
 * items into nested header blocks, wraps each item in an editor controller, and places a search
 * box, a table of contents and a scrolling editor into a grid. Expand and collapse states of
 * blocks and items are stored as document-bound variables. The scroll position survives rebuilds
 * in a field and is exported and restored through the UI-state interface. A window-level key
 * handler adds risk sources and measures through Ctrl+digit shortcuts while focus is inside the
 * tab.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Risks.Editor;
using Seldavio.Services;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Services.Meta;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Seldavio
{
    internal sealed class RiskItemTabContent : ContentControl, ITranslatableContent, IControlWithUIState
    {
        private readonly IRiskItemCollection riskItems;
        private readonly IEditorContent editorContent;
        private readonly IDirectiveViewerService directiveViewerService;
        private readonly IUserDataReader userDataReader;
        private readonly ITableOfContentsFacatory tableOfContentsFacatory;
        private readonly IUITranslator translator;
        private readonly IPropertyMetadataResolverManager propertyMetadataResolverManager;
        private readonly IRiskItemDescriptionViewerService riskItemDescriptionViewerService;
        private readonly ISearchTextBoxFactory searchTextBoxFactory;
        private readonly IRiskViewUISettings riskViewUISettings;
        private readonly ILicenseSettingsService licenseSettingsService;

        /// <summary>
        /// Blocks under a header start expanded and single risk items start collapsed; these
        /// defaults apply only while no stored value exists for the key.
        /// </summary>
        private const ExpandStateEnum DEFAULT_HEADER_STATE = ExpandStateEnum.Expanded;
        private const ExpandStateEnum DEFAULT_SECTION_STATE = ExpandStateEnum.Collapsed;

        /// <summary>
        /// Built once per tab from the document handle and shared by every expand-state handler
        /// created in LoadContent, so all stored expand states of this tab go through the same
        /// wrapper.
        /// </summary>
        private readonly DocumentBoundVariableWrapper documentBoundVariableWrapper;

        /// <summary>
        /// Null until the first load; UpdateLanguage compares it with the translator's current
        /// language to decide whether to rebuild.
        /// </summary>
        private LanguageEnum? loadedLanguage;
        /// <summary>
        /// Kept outside the ScrollViewer, which is replaced on every rebuild, so a reload or
        /// language switch reopens at the same vertical position.
        /// </summary>
        private double? lastScrollOffset;
        private IRiskItemCollectionEditor editor;
        private ScrollViewer scroll;
        private ISearchTextBox searchTextBox;
        private ITableOfContentsControl tableOfContents;

        public RiskItemTabContent(
            IRiskItemCollection riskItems,
            IEditorContent editorContent,
            IDirectiveViewerService directiveViewerService,
            IUserHostVariableService userHostVariableService,
            IUserDataReader userDataReader,
            ITableOfContentsFacatory tableOfContentsFacatory,
            IUITranslator translator,
            IPropertyMetadataResolverManager propertyMetadataResolverManager,
            IRiskItemDescriptionViewerService riskItemDescriptionViewerService,
            ISearchTextBoxFactory searchTextBoxFactory,
            IRiskViewUISettings riskViewUISettings,
            ILicenseSettingsService licenseSettingsService)
        {
           

            this.riskItems                      = riskItems;
            this.editorContent                  = editorContent;
            this.directiveViewerService         = directiveViewerService;
            this.userDataReader                 = userDataReader;
            this.tableOfContentsFacatory        = tableOfContentsFacatory;
            this.translator                     = translator;
            this.propertyMetadataResolverManager = propertyMetadataResolverManager;
            this.riskItemDescriptionViewerService = riskItemDescriptionViewerService;
            this.searchTextBoxFactory           = searchTextBoxFactory;
            this.riskViewUISettings             = riskViewUISettings;
            this.licenseSettingsService      = licenseSettingsService;

            this.documentBoundVariableWrapper = new DocumentBoundVariableWrapper(editorContent.Handle, userHostVariableService);

            // Loading is deferred to the first layout pass with a real size; see
            // LazyLoadTabContent_LayoutUpdated.
            this.LayoutUpdated += LazyLoadTabContent_LayoutUpdated;
        }

        private void LazyLoadTabContent_LayoutUpdated(object sender, EventArgs e)
        {
          
            // Layout passes with zero width or height are skipped. The handler unsubscribes and
            // clears the flag before loading, so the layout pass caused by setting Content cannot
            // start a second load.
            if (firstLayoutWithSize && ActualHeight > 0 && ActualWidth > 0)
            {
               
                LayoutUpdated -= LazyLoadTabContent_LayoutUpdated;
                firstLayoutWithSize = false;
                LoadContent(allowLazy: true);
            }
        }

        private bool isReadOnly;
        /// <summary>
        /// Stays true if EnsureLoaded loads first; the later sized layout pass still calls
        /// LoadContent, which returns at once because Content is already set.
        /// </summary>
        private bool firstLayoutWithSize = true;

        public bool IsReadOnly
        {
            get => this.isReadOnly;
            set
            {
                // The value is cached so an editor created later by LoadContent picks it up; an
                // existing editor is updated at once.
                if (value != this.isReadOnly)
                {
                    this.isReadOnly = value;
                    if (this.editor != null)
                    {
                        this.editor.IsReadOnly = this.isReadOnly;
                    }
                }
            }
        }

        private void LoadContent(bool allowLazy) 
        {
           
            // Content doubles as the loaded flag: every reload path clears it first, and a call
            // without clearing does nothing.
            if (this.Content == null)
            {
             
                // Remembered so UpdateLanguage can tell whether the texts built below belong to
                // another language.
                this.loadedLanguage = this.translator.Language;

                List<IRiskItemCollectionEditorBlockController> blocks = new List<IRiskItemCollectionEditorBlockController>();
                // One block controller per header id, filled on demand by GetBlock so parent
                // headers get a block even when they own no items directly.
                Dictionary<SchemaHeaderId, RiskItemCollectionEditorBlockController> knownHeaderBlocks = new Dictionary<SchemaHeaderId, RiskItemCollectionEditorBlockController>(IdComparer<SchemaHeaderId>.Instance);

                IBinaryCache cache = SeldavioServices.Get<IBinaryCache>();
                Dictionary<Type, System.Collections.IEqualityComparer> mergeComparers = new Dictionary<Type, System.Collections.IEqualityComparer>();
                IDispatcher dispatcher = SeldavioServices.Get<IDispatcher>();
                // ToDictionary throws if two headers share an id, and the indexer in GetBlock
                // throws if an item or a parent refers to a header id that is not in Headers.
                Dictionary<SchemaHeaderId, IRiskItemHeader> headersById = this.riskItems.Headers.ToDictionary(x => x.SchemaHeader.Id, x => x, IdComparer<SchemaHeaderId>.Instance);

                // Items keep their collection order inside each block; for example, items A
                // (header H1) then B (header H2, parent H1) give H1 the entries [A, sub-block H2],
                // since H2's block is attached to H1 the first time it is requested.
                foreach (IRiskItem riskItem in this.riskItems.Items)
                {
                 
                    RiskItemCollectionEditorBlockController target = GetBlock(riskItem.SchemaItem.HeaderId);
                    // Every wrapper created in this load shares the same dispatcher, binary cache
                    // and merge comparer dictionary.
                    IRiskItemEditorController riskItemEditorController = TypeFactory.GetNotifyPropertyChangedWrapper<IRiskItemEditorController>(new RiskItemEditorController(allowLazy, riskItem, this.editorContent, this.documentBoundVariableWrapper, this.directiveViewerService, this.userDataReader, this.riskItemDescriptionViewerService, this.riskViewUISettings), dispatcher, cache, mergeComparers);
                    target.Add(new RiskItemCollectionEditorBlockDefinition(RiskItemCollectionEditorBlockDefinitionType.RiskItemEditor, SubBlockController: null, RiskItemEditorController: riskItemEditorController));
                }
          
                IRiskItemType riskItemType = SeldavioServices.Get<IRiskItemTypeManager>().GetRiskItemType(this.riskItems.Type).GetOrThrow();

                TString editorHeader = riskItemType.EditorHeader;
                TString legalFrameworkName = riskItemType.LegalFrameworkName;

                // When both texts match ordinally, the framework name is blanked so the editor
                // receives that text only once, as the header.
                if (TStringComparer.Ordinal.Equals(editorHeader, legalFrameworkName))
                {
              
                    legalFrameworkName = TString.Empty;
                }

                // No info pairs are passed, and the root blocks collected by GetBlock are handed
                // over in the order their first item appeared.
                RiskItemCollectionEditorController contents = new RiskItemCollectionEditorController(allowLazy, editorHeader, legalFrameworkName, Array.Empty<ClassCollectionInfoPair>(), blocks, this.editorContent.Handle, new RiskItemCollectionSearcher(editorContent.Handle, this.riskItems, this.translator, this.propertyMetadataResolverManager));
                this.editor = SeldavioServices.Get<IRiskItemCollectionEditorFactory>().Create(contents);
              
                // Applied right after creation because the IsReadOnly setter only reaches an
                // editor that already exists.
                this.editor.IsReadOnly = this.isReadOnly;
                FrameworkElement element = this.editor.Element;

                this.scroll = new ScrollViewer
                {
                    VerticalAlignment                   = VerticalAlignment.Stretch,
                    HorizontalAlignment                 = HorizontalAlignment.Stretch,
                    VerticalScrollBarVisibility         = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility       = ScrollBarVisibility.Disabled
                };

                // Restores the offset recorded from the previous viewer; the handler below keeps
                // that field current for the next rebuild.
                if (this.lastScrollOffset.HasValue)
                {
                    this.scroll.ScrollToVerticalOffset(this.lastScrollOffset.Value);
                }

                this.scroll.ScrollChanged += (s, e) => this.lastScrollOffset = this.scroll.VerticalOffset;

                this.scroll.Content = this.editor;

                // Two columns: the table of contents sized to its content and the editor taking
                // the rest. Row 0 is auto-sized, so it takes no height when no search box is
                // placed in it.
                Grid grid = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), },
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    }
                };


                // A search box is only created when the editor's table of contents exposes a
                // search source; otherwise searchTextBox stays null and FocusSearch returns false.
                if (this.editor.TableOfContents.SearchSource != null)
                {
                    this.searchTextBox = this.searchTextBoxFactory.Create(new SearchTextBoxController(WpfStylist.VisualTheme.GetStyle(CeVisualElement.SearchPaneTextbox), TString.Empty, this.editor.TableOfContents.SearchSource));
                    
                    grid.AddElement(this.searchTextBox.Element, column: 0, row: 0, columnSpan: 2, rowSpan: 1);
                }

                // Row 1 fills the remaining height and holds the table of contents in column 0
                // next to the scrolling editor in column 1.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.0, GridUnitType.Star) });

                grid.AddElement(this.scroll, column: 1, row: 1, columnSpan: 1, rowSpan: 1);
                this.tableOfContents = this.tableOfContentsFacatory.Create(this.editor.TableOfContents);
                grid.AddElement(this.tableOfContents.Element, column: 0, row: 1, columnSpan: 1, rowSpan: 1);

                this.Content = grid;

                // The key handler is attached to the whole window and removed before adding, so
                // repeated loads leave one subscription per tab. The control has to be inside a
                // Window at this point, since the result is used without a null check.
                Window window = Window.GetWindow(this);
                window.KeyDown -= HandleKeyPress;
                window.KeyDown += HandleKeyPress;

                // Returns the block for a header, creating it on first use. A child header's block
                // is created expandable, marked non-root and added as a sub-block to its parent's
                // block, which is itself fetched or created recursively. A header without a parent
                // becomes a root block that cannot change its expand state and is appended to the
                // top-level list.
                RiskItemCollectionEditorBlockController GetBlock(SchemaHeaderId schemaHeaderId)
                {
                  
                    if (!knownHeaderBlocks.TryGetValue(schemaHeaderId, out RiskItemCollectionEditorBlockController block))
                    {
                       
                        IRiskItemHeader riskItemHeader = headersById[schemaHeaderId];
                        block = new(allowLazy, riskItemHeader, documentBoundVariableWrapper, !riskItemHeader.SchemaHeader.ParentId.IsNullOrEmpty(), editorContent.Handle, this.riskItems.Type, false);

                        if (!riskItemHeader.SchemaHeader.ParentId.IsNullOrEmpty())
                        {

                            block.IsRootLevel = false;

                            RiskItemCollectionEditorBlockDefinition riskItemCollectionEditorBlockDefinition = new(
                                RiskItemCollectionEditorBlockDefinitionType.SubBlock,
                                SubBlockController: block,
                                RiskItemEditorController: null);

                            GetBlock(riskItemHeader.SchemaHeader.ParentId).Add(riskItemCollectionEditorBlockDefinition);
                        }
                        else
                        {

                            block.IsRootLevel = true;

                            blocks.Add(block);
                        }

                        // Registered only after the parent chain has been resolved; later items
                        // with the same header reuse this block instead of attaching it again.
                        knownHeaderBlocks[schemaHeaderId] = block;
                    }

                    return block;
                }
            }
        }

        /// <summary>
        /// Finds the risk item that owns the text box's data context, either as one of its risk
        /// sources or as a measure under one of them; returns null when nothing matches.
        /// </summary>
        private IRiskItem GetRiskSourceShortcutContext(TextBox t)
        {
            return this.riskItems.Items.FirstOrDefault(x => x.RiskSources.Any(b => b.Measures.Any(a => a == t.DataContext)) || x.RiskSources.Any(c => c == t.DataContext));
        }

        /// <summary>
        /// Finds the risk source that is the data context itself or owns it as a measure, searching
        /// all items' sources in collection order.
        /// </summary>
        private IRiskSource GetMeasureShortcutContext(TextBox t)
        {
            return this.riskItems.Items.SelectMany(x => x.RiskSources).FirstOrDefault(x => x.Measures.Any(a => a == t.DataContext) || x == t.DataContext);
        }

        /// <summary>
        /// Acts only while keyboard focus is inside this tab, a Ctrl key is held and the event
        /// comes from a TextBox bound to a risk source or measure; otherwise the window-wide
        /// handler leaves the event alone.
        /// </summary>
        private void HandleKeyPress(object sender, KeyEventArgs e)
        {
            if (base.IsKeyboardFocusWithin && (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl)) && e.Source is TextBox t)
            {
                if (t.DataContext is IRiskSource || t.DataContext is IMeasure)
                {

                    // Digits are read from the keyboard state rather than from e.Key, and each
                    // check is independent, so holding for example Ctrl+2+3 adds a comment and a
                    // construction-safeguard measure in one event. Ctrl+1 appends a new risk
                    // source to the owning risk item.
                    if (Keyboard.IsKeyDown(Key.D1) || Keyboard.IsKeyDown(Key.NumPad1))
                    {
                        IRiskItem source = GetRiskSourceShortcutContext(t);
                        source.RiskSources.Add(source.RiskSources.New());
                        e.Handled = true;
                    }

                    // Ctrl+2 to Ctrl+6 each add one measure of a fixed type to the risk source
                    // found for the text box.
                    if (Keyboard.IsKeyDown(Key.D2) || Keyboard.IsKeyDown(Key.NumPad2))
                    {

                        AddMeasure(MeasureType.Comment);
                        e.Handled = true;
                    }

                    if (Keyboard.IsKeyDown(Key.D3) || Keyboard.IsKeyDown(Key.NumPad3))
                    {
                        AddMeasure(MeasureType.ConstructionSafeguard);

                        e.Handled = true;
                    }

                    if (Keyboard.IsKeyDown(Key.D4) || Keyboard.IsKeyDown(Key.NumPad4))
                    {
                        AddMeasure(MeasureType.Documentation);

                        e.Handled = true;
                    }

                    if (Keyboard.IsKeyDown(Key.D5) || Keyboard.IsKeyDown(Key.NumPad5))
                    {
                        AddMeasure(MeasureType.Marking);

                        e.Handled = true;
                    }

                    if (Keyboard.IsKeyDown(Key.D6) || Keyboard.IsKeyDown(Key.NumPad6))
                    {
                        AddMeasure(MeasureType.Other);

                        e.Handled = true;
                    }

                    // Creates the measure with New, sets its type and only then adds it; the
                    // owning risk source is looked up again on each call.
                    void AddMeasure(MeasureType measureType)
                    {
                        IRiskSource riskSource = GetMeasureShortcutContext(t);
                        IMeasure measure = riskSource.Measures.New();
                        measure.Type = measureType;
                        riskSource.Measures.Add(measure);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without a search box, which is the case before loading or when the table
        /// of contents offers no search source.
        /// </summary>
        public bool FocusSearch()
        {
            return this.searchTextBox != null && this.searchTextBox.SetFocus();
        }

        public void UpdateLanguage()
        {
            // Rebuilds only a tab that is already loaded and whose texts were built for another
            // language; a tab not yet loaded picks up the current language when it loads.
            if (this.loadedLanguage.HasValue && this.loadedLanguage.Value != this.translator.Language && this.Content != null)
            {
                this.Content = null;

                LoadContent(allowLazy: false);
            }
        }

        public bool ContentLoaded => this.Content != null;

        /// <summary>
        /// Forces a full, non-lazy load for callers that need the content before the first sized
        /// layout pass; does nothing when already loaded.
        /// </summary>
        public void EnsureLoaded()
        {
            if ( this.Content == null)
            {
             
                LoadContent(allowLazy: false);
            }
        }

        /// <summary>
        /// Rebuilds from the collection only when content exists; an unloaded tab is left to its
        /// normal load path.
        /// </summary>
        public void ReloadContent()
        {
            if (this.Content != null)
            {
                this.Content = null;
                LoadContent(allowLazy: false);
            }
        }

        /// <summary>
        /// Built from the provider and item ids of the risk item type, so tabs of different types
        /// keep separate scroll-state entries.
        /// </summary>
        private string GetUiScrollStateKey()
        {
            return "scrollState_" + this.riskItems.Type.ProviderId + "_" + this.riskItems.Type.ItemId;
        }

        /// <summary>
        /// Adds the vertical offset as the 8 bytes of a double to the children's state; before
        /// loading there is no viewer, and only the children's state is returned.
        /// </summary>
        IReadOnlyList<ControlUIState> IControlWithUIState.GetControlUIState()
        {
            IReadOnlyList<ControlUIState> childUIState = this.GetChildUIState();

            if (this.scroll != null)
            {
                return childUIState.Append(new ControlUIState(GetUiScrollStateKey(), BitConverter.GetBytes(this.scroll.VerticalOffset))).ToArray();
            }

            return childUIState;
        }

        /// <summary>
        /// Children are restored first. The scroll offset is applied only when the tab is loaded
        /// and a stored entry exists, reading the double back from byte 0 as GetControlUIState
        /// wrote it.
        /// </summary>
        void IControlWithUIState.RestoreState(IControlUIStateContainer stateContainer)
        {
            this.RestoreStateToChildren(stateContainer);

            if (this.scroll != null && stateContainer.TryGetUIState(GetUiScrollStateKey(), out ControlUIState scrollState))
            {
                this.scroll.ScrollToVerticalOffset(BitConverter.ToDouble(scrollState.StateData, 0));
            }
        }

        
        /// <summary>
        /// Expand state stored in a document-bound variable under "expandCollapse:" plus the given
        /// key, falling back to the default whenever nothing is stored.
        /// </summary>
        private sealed class ExpandableWithUserVariable : IExpandable
        {
            private readonly DocumentBoundVariableWrapper variableWrapper;
            private readonly string key;
            private readonly ExpandStateEnum defaultState;

            public ExpandableWithUserVariable(DocumentBoundVariableWrapper variableWrapper, string key, ExpandStateEnum defaultState)
            {
                this.variableWrapper = variableWrapper;
                this.key = key;
                this.defaultState = defaultState;
            }

            private static string GetKey(string key) => "expandCollapse:" + key;

            private ExpandStateEnum Get() => this.variableWrapper.GetObjectOrDefault<ExpandStateEnum>(GetKey(this.key), () => this.defaultState);

            public ExpandStateEnum ExpandState
            {
                get => this.Get();
                set
                {
                    // Compared against the effective value, so setting the default while nothing
                    // is stored writes no variable and raises no event; for example, with default
                    // Collapsed, setting Collapsed does nothing.
                    if (value != Get())
                    {
                        this.variableWrapper.SetObject<ExpandStateEnum>(GetKey(this.key), value);
                        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.ExpandState)));
                    }
                }
            }

            public bool CanChangeExpandedState => true;

            public event PropertyChangedEventHandler? PropertyChanged;
        }

        /// <summary>
        /// Always reports expanded, ignores writes and never raises PropertyChanged.
        /// </summary>
        private sealed class ExpandAllStateHandler : IExpandable
        {
            public ExpandStateEnum ExpandState
            {
                get => ExpandStateEnum.Expanded;
                
                set
                {
                    //Noop
                }
            }

            public bool CanChangeExpandedState => false;

            public event PropertyChangedEventHandler? PropertyChanged;
        }

        /// <summary>
        /// Editor controller for one risk item; its expand state lives under "riskItem-" plus the
        /// item's schema number and starts collapsed.
        /// </summary>
        private sealed class RiskItemEditorController : IRiskItemEditorController
        {
            private readonly IExpandable expandStateHandler;

            private readonly IRiskItem riskItem;
            private readonly IEditorContent editorContent;
            private readonly IDirectiveViewerService directiveViewerService;
            private readonly IRiskItemDescriptionViewerService riskItemDescriptionViewerService;

            public event PropertyChangedEventHandler? PropertyChanged;

            public RiskItemEditorController(
                bool allowLazyPopulation,
                IRiskItem riskItem,
                IEditorContent editorContent,
                DocumentBoundVariableWrapper variableWrapper,
                IDirectiveViewerService directiveViewerService,
                IUserDataReader userDataReader,
                IRiskItemDescriptionViewerService riskItemDescriptionViewerService,
                IRiskViewUISettings riskViewUISettings)
            {
                this.expandStateHandler = new ExpandableWithUserVariable(variableWrapper, "riskItem-" + riskItem.SchemaItem.Number, DEFAULT_SECTION_STATE);
                this.AllowLazyPopulation = allowLazyPopulation;

                this.RiskViewMeasureType = riskViewUISettings.GetRiskViewMeasureType();
                this.riskItem = riskItem;
                this.editorContent = editorContent;
                this.directiveViewerService = directiveViewerService;
                this.riskItemDescriptionViewerService = riskItemDescriptionViewerService;

                // With DisplayNumber set, the untranslated schema number is joined to the title by
                // a space, so number 3.1 and title Noise give "3.1 Noise"; otherwise only the
                // title is used.
                this.Name = (riskItem.DisplayNumber ? TString.Join(" ", new[] { riskItem.SchemaItem.Number.DontTranslate(), riskItem.Title }) : riskItem.Title);

                this.Links = userDataReader.LinksForRiskItem(riskItem.SchemaItem);

                // Expand-state changes are re-raised with this controller as sender, so bindings
                // to ExpandState update.
                expandStateHandler.PropertyChanged += (s, e) => this.PropertyChanged?.Invoke(this, e);
            }

         
            public bool AllowLazyPopulation { get; }

            IImmutableDataManager IRiskItemEditorController.ImmutableDataManager => this.editorContent.ImmutableDataManager;
            IEditorContent IRiskItemEditorController.EditorContent => this.editorContent;
            public TString Name { get; }

            bool IRiskItemEditorController.ShowImages => true;
            IRiskItem IRiskItemEditorController.RiskItem => this.riskItem;
            public System.Collections.ObjectModel.ObservableCollection<UserDataLink> Links { get; }
      
      
            public ExpandStateEnum ExpandState
            {
                get => this.expandStateHandler.ExpandState;
                set => this.expandStateHandler.ExpandState = value;
            }
            public bool CanChangeExpandedState
            {
                get => true;
            }

            DocumentHandle IRiskItemEditorController.DocumentHandle => this.editorContent.Handle;

            public RiskViewMeasureTypeEnum RiskViewMeasureType { get; }

            /// <summary>
            /// Both view methods only push the item's schema entry to the matching viewer service
            /// and return a deferred created from the empty value, with nothing further to wait
            /// for.
            /// </summary>
            IDeferred<ZenonEmpty> IRiskItemEditorController.ViewDirective()
            {
                this.directiveViewerService.Update(this.riskItem.SchemaItem);
                return new Deferred<ZenonEmpty>(ZenonEmpty.Empty);
            }

            IDeferred<ZenonEmpty> IRiskItemEditorController.ViewDescription()
            {
           
                this.riskItemDescriptionViewerService.Update(this.riskItem.SchemaItem);
                return new Deferred<ZenonEmpty>(ZenonEmpty.Empty);
            }
        }

        /// <summary>
        /// Controller for one header block. It holds its risk items and child blocks as definitions
        /// in insertion order and stores its expand state under the header id, expanded by default.
        /// </summary>
        private sealed class RiskItemCollectionEditorBlockController : IRiskItemCollectionEditorBlockController
        {
            private readonly IExpandable expandStateHandler;

            /// <summary>
            /// Exposed directly as SubBlocks, so definitions added after the editor reads the list
            /// are visible through the same instance.
            /// </summary>
            private List<RiskItemCollectionEditorBlockDefinition> blocks = new List<RiskItemCollectionEditorBlockDefinition>();
            private readonly IRiskItemHeader header;
            private readonly DocumentHandle dochand;
            private readonly RiskItemTypeId type;
            private readonly bool cannotBeApplicable;

            public event PropertyChangedEventHandler? PropertyChanged;

            public RiskItemCollectionEditorBlockController(
               bool allowLazyPopulation,
               IRiskItemHeader header,
               DocumentBoundVariableWrapper variableWrapper,
               bool allowExpandCollapse,
               DocumentHandle dochand,
               RiskItemTypeId type,
               bool cannotBeApplicable)
            {
                this.AllowLazyPopulation = allowLazyPopulation;
                this.header = header;
                this.CanChangeExpandedState = allowExpandCollapse;
                this.dochand = dochand;
                this.type = type;
                this.cannotBeApplicable = cannotBeApplicable;
                
                this.expandStateHandler = new ExpandableWithUserVariable(variableWrapper, (header.SchemaHeader.Id).ToString(), DEFAULT_HEADER_STATE);

                // Property changes of the header and of the expand state are both forwarded with
                // this controller as sender.
                header.PropertyChanged += (s, e) => this.PropertyChanged?.Invoke(this, e);
                expandStateHandler.PropertyChanged += (s, e) => this.PropertyChanged?.Invoke(this, e);
            }

            public void Add(RiskItemCollectionEditorBlockDefinition block)
            {
             
                this.blocks.Add(block);
            }

            IReadOnlyList<RiskItemCollectionEditorBlockDefinition> IRiskItemCollectionEditorBlockController.SubBlocks => this.blocks;

            public bool AllowLazyPopulation { get; }

            public bool CanChangeExpandedState { get; }

            public bool IsRootLevel { get; set; }
            public TString Name => this.header.SchemaHeader.Name;
            /// <summary>
            /// Offering not-applicable needs both that the block was not created with
            /// cannotBeApplicable and that the header is an Action part; LoadContent always passes
            /// false for that flag.
            /// </summary>
            public bool AllowSetNotApplicable => !cannotBeApplicable && this.header.SchemaHeader.PartType == SchemaPartType.Action;
            public bool CannotBeApplicable => this.cannotBeApplicable;

            public bool Applicable
            {
                get => this.header.Applicable;
                set => this.header.Applicable = value;
            }

      
            public ExpandStateEnum ExpandState
            {
                get => this.expandStateHandler.ExpandState;
                set => this.expandStateHandler.ExpandState = value;
            }

            /// <summary>
            /// Computed on each read from the document handle, the risk item type and the header
            /// id.
            /// </summary>
            ApplicationLink? IRiskItemCollectionEditorBlockController.TargetLink => RiskItemHeaderLinkHelper.GetLink(this.dochand, this.type, this.header.SchemaHeader.Id);
            public SchemaHeaderId HeaderId => this.header.SchemaHeader.Id;
            public DocumentHandle DocumentHandle => this.dochand;

            /// <summary>
            /// The header row is shown only for headers whose type is TableOfContents.
            /// </summary>
            bool IRiskItemCollectionEditorBlockController.ShowHeader => this.header.SchemaHeader.HeaderType == SchemaHeaderType.TableOfContents;
        }

        /// <summary>
        /// Name and value pair whose value is computed on every read. It raises a change of Value
        /// whenever the document reports a change of the given property name, and never when the
        /// document does not implement INotifyPropertyChanged.
        /// </summary>
        private sealed class ClassCollectionInfoPair : IRiskItemCollectionEditorInfoPair
        {
            private readonly TString name;
            private readonly Func<TString> value;

            public ClassCollectionInfoPair(TString name, ISeldavioDocument doc, string propertyName, Func<TString> value)
            {
                this.name = name;
                this.value = value;
                if (doc is INotifyPropertyChanged npc)
                {
                    npc.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == propertyName)
                        {
                            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Value)));
                        }
                    };
                }
            }

            public TString Name => this.name;
            public TString Value => this.value();

            public event PropertyChangedEventHandler? PropertyChanged;
        }
    }
}
