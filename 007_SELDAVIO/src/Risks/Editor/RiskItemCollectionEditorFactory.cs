/*
 * Builds the WPF editor for a risk item collection. The factory resolves its dependencies through
 * IC wrappers and passes them to a private Border subclass, one per controller. The editor shows a
 * heading area (title, subtitle and a name/value info grid) above a vertical stack of block UIs
 * made by the block factory. The blocks are added all at once, or one per dispatcher round when
 * the controller allows lazy population. A nested table of contents mirrors the controller's block
 * tree as group and leaf items that share one selection set, and it persists its expand state
 * through the user variable service. Read-only state, language updates and disposal are passed on
 * to every block loaded so far.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Services.Searching;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Risks.Editor
{
    [AutoRegister]
    public sealed class RiskItemCollectionEditorFactory : IRiskItemCollectionEditorFactory
    {
        /// <summary>
        /// The wrappers are stored as they are, and Instance is read only inside Create, not in the
        /// constructor.
        /// </summary>
        private readonly IC<IRiskItemCollectionEditorBlockFactory> blockFactory;
        private readonly IC<IUITranslator> translator;
        private readonly IC<IWpfDispatcher> dispatcher;
        private readonly IC<IUserHostVariableService> userVariableService;

        public RiskItemCollectionEditorFactory(IC<IRiskItemCollectionEditorBlockFactory> blockFactory, IC<IUITranslator> translator, IC<IWpfDispatcher> dispatcher, IC<IUserHostVariableService> userVariableService)
        {
            this.blockFactory = blockFactory;
            this.translator = translator;
            this.dispatcher = dispatcher;
            this.userVariableService = userVariableService;
        }

        /// <summary>
        /// Each call builds a new editor bound to the given controller. Disposing it through
        /// IDisposable detaches its controller handler and disposes its blocks.
        /// </summary>
        IRiskItemCollectionEditor IRiskItemCollectionEditorFactory.Create(IRiskItemCollectionEditorController controller)
        {
            return new RiskItemCollectionEditor(controller, blockFactory.Instance, translator.Instance, dispatcher.Instance, userVariableService.Instance);
        }

        /// <summary>
        /// A Border whose Child is the main grid. The heading sits in row 0 and the block stack in
        /// row 1.
        /// </summary>
        private sealed class RiskItemCollectionEditor : Border, IRiskItemCollectionEditor, ITranslatableContent
        {
            /// <summary>
            /// Pairs a block controller with the UI built for it, so read-only, language and
            /// dispose calls can reach each created block.
            /// </summary>
            private sealed record BlockContainer(IRiskItemCollectionEditorBlockController Controller, IRiskItemCollectionEditorBlock Block)
            {
            }

            /// <summary>
            /// Built once in the editor constructor from controller.Blocks. The items list is
            /// filled only there, so later changes to the block tree are not reflected.
            /// </summary>
            private sealed class TableOfContents : ITableOfContents, INotifyPropertyChanged
            {
                /// <summary>
                /// Entry for one risk item. Its link comes from RiskItemLinkHelper using the
                /// document handle and the schema item id.
                /// </summary>
                private sealed class TableOfContentsItemLeaf : TableOfContentsItemBase
                {
                    private readonly IRiskItem riskItem;
                    private readonly ITableOfContentsItem parent;

                    public TableOfContentsItemLeaf(DocumentHandle dochand, IRiskItem riskItem, HashSet<ITableOfContentsItemEx> selectedItem, ITableOfContentsItem parent)
                        : base(
                            GetText(riskItem),
                            selectedItem,
                            RiskItemLinkHelper.GetLink(dochand, riskItem.SchemaItem.Id))
                    {
                        this.riskItem = riskItem;
                        this.parent = parent;

                        // Only AlertFlagMask changes are forwarded, so views bound to AlertFlags
                        // refresh. Other risk item changes raise nothing here.
                        if (riskItem is INotifyPropertyChanged propInf)
                        {
                            propInf.PropertyChanged += (s, e) =>
                            {
                                if (e.PropertyName == nameof(IRiskItem.AlertFlagMask))
                                {
                                    RaisePropertyChanged(e.PropertyName);
                                }
                            };
                        }
                    }

                    private static TString GetText(IRiskItem riskItem)
                    {
                        // With DisplayNumber set, the schema number (marked DontTranslate) and the
                        // name are combined through one TString template. Otherwise the name alone
                        // is used.
                        if (riskItem.DisplayNumber) return TString.Create("[ARG0] [ARG1]¤", new[] { riskItem.SchemaItem.Number.DontTranslate(), riskItem.SchemaItem.Name });
                        return riskItem.SchemaItem.Name;
                    }

                    /// <summary>
                    /// Recomputed on every read. The leaf itself never raises a change notification
                    /// for Enabled.
                    /// </summary>
                    public override bool Enabled => EnsureIsEnabled();

                    public override IAlertFlagReader AlertFlags => riskItem;

                    /// <summary>
                    /// A leaf is enabled only while its parent is enabled and at least one
                    /// non-header question is not answered Yes. For example, 4 non-header questions
                    /// with 3 Yes gives 3 &lt; 4, so it is enabled; with all 4 Yes, 4 &lt; 4 is
                    /// false, so it is disabled. With no non-header questions, 0 &lt; 0 is false,
                    /// so it is disabled too.
                    /// </summary>
                    private bool EnsureIsEnabled()
                    {
                        var questions = riskItem.Questions.Where(x => x.IsHeader == false).EnsureList();
                        var totalCount = questions.Count;
                        var answeredCount = questions.Count(x => x.AnswerState is AnswerState.Yes);

                        return parent.Enabled && answeredCount < totalCount;
                    }
                }

                /// <summary>
                /// Entry for one block. Its text and link are taken from the block's Name and
                /// TargetLink when the item is built.
                /// </summary>
                private sealed class TableOfContentsItemGroup : TableOfContentsItemBase
                {
                    private readonly IRiskItemCollectionEditorBlockController block;
                    private readonly ITableOfContentsItem parent;

                    public TableOfContentsItemGroup(IRiskItemCollectionEditorBlockController block, HashSet<ITableOfContentsItemEx> selectedItem, ITableOfContentsItem parent)
                        : base(
                            block.Name,
                            selectedItem,
                            block.TargetLink)
                    {
                        // Only Applicable changes raise Enabled. The text stays as captured at
                        // construction even if the block name changes.
                        block.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == nameof(IRiskItemCollectionEditorBlockController.Applicable))
                            {
                                RaisePropertyChanged(nameof(Enabled));
                            }
                        };

                        this.block = block;
                        this.parent = parent;
                    }

                    public override IAlertFlagReader? AlertFlags => null;

                    public override bool Enabled
                    {
                        get
                        {
                            // Top-level groups get a null parent, so for them only
                            // block.Applicable counts.
                            return (parent == null || parent.Enabled) && block.Applicable;
                        }
                    }
                }

                /// <summary>
                /// Adds a public notifier and a mutable child list. LoadRecuresive appends through
                /// ChildList, and the Selected setter notifies the items it deselects.
                /// </summary>
                private interface ITableOfContentsItemEx : ITableOfContentsItem, INotifyPropertyChanged
                {
                    void RaisePropertyChanged(string propertyName);
                    List<ITableOfContentsItemEx> ChildList { get; }
                }
                /// <summary>
                /// Shared base for groups and leaves. Text, target link and the selection set are
                /// fixed at construction.
                /// </summary>
                private abstract class TableOfContentsItemBase : ITableOfContentsItemEx
                {
                    private TString text;
                    /// <summary>
                    /// The same set instance is handed to every item of one table, which is how
                    /// selecting one item deselects the others.
                    /// </summary>
                    private HashSet<ITableOfContentsItemEx> selectedItem;
                    private ApplicationLink target;

                    protected TableOfContentsItemBase(TString text, HashSet<ITableOfContentsItemEx> selectedItem, ApplicationLink target)
                    {
                        this.text = text;
                        this.selectedItem = selectedItem;
                        this.target = target;
                        ChildList = new List<ITableOfContentsItemEx>();
                    }

                    TString ITableOfContentsItem.Text => text;

                    public bool Selected
                    {
                        get
                        {
                            // The set is built with InstanceComparer in the TableOfContents
                            // constructor, so membership is checked by reference identity.
                            return selectedItem.Contains(this);
                        }
                        set
                        {
                            // Selecting takes a snapshot of the old members, clears the set, and
                            // then notifies each old member. Clearing first means handlers that
                            // re-read Selected see false. Only then is this item added and
                            // notified. Selecting an item that is already selected does nothing.
                            if (value && !selectedItem.Contains(this))
                            {
                                var items = selectedItem.ToArray();
                                selectedItem.Clear();

                                foreach (var item in items)
                                {
                                    item.RaisePropertyChanged(nameof(Selected));
                                }

                                selectedItem.Add(this);
                                PropertyChanged?.Invoke(this, new(nameof(Selected)));
                            }

                            // Deselecting only removes the item from the set and raises no
                            // PropertyChanged.
                            if (value == false)
                            {
                                selectedItem.Remove(this);
                            }
                        }
                    }
                    public List<ITableOfContentsItemEx> ChildList { get; }
                    /// <summary>
                    /// Children exposes the same list object as ChildList, so items appended during
                    /// loading show up here.
                    /// </summary>
                    public IReadOnlyList<ITableOfContentsItem> Children => ChildList;

                    ApplicationLink ITableOfContentsItem.Target => target;

                    public event PropertyChangedEventHandler? PropertyChanged;

                    public abstract bool Enabled { get; }

                    /// <summary>
                    /// Every item returns an empty tooltip.
                    /// </summary>
                    TString ITableOfContentsItem.GetTooltip() => TString.Empty;

                    public abstract IAlertFlagReader? AlertFlags { get; }

                    public void RaisePropertyChanged(string propertyName)
                    {
                        PropertyChanged?.Invoke(this, new(propertyName));
                    }
                }

                /// <summary>
                /// The key is built from type names, giving "TableOfContents_ExpandStateEnum".
                /// Every table of contents that uses the same service reads and writes this one
                /// value.
                /// </summary>
                private static readonly string USER_VARIABLE_KEY = $"{nameof(TableOfContents)}_{nameof(ExpandStateEnum)}";

                private ExpandStateEnum state;
                private readonly IRiskItemCollectionEditorController controller;
                private readonly IUserHostVariableService userVariableService;
                private readonly List<ITableOfContentsItemEx> items = new();

                public TableOfContents(IRiskItemCollectionEditorController controller, IUserHostVariableService userVariableService)
                {
                    this.controller = controller;
                    this.userVariableService = userVariableService;

                    // Falls back to Expanded when nothing has been stored under the key.
                    state = userVariableService.GetObjectOrDefault<ExpandStateEnum>(USER_VARIABLE_KEY, () => ExpandStateEnum.Expanded);

                    // One selection set per table, shared by all of its items, and compared by
                    // reference.
                    var selectionList = new HashSet<ITableOfContentsItemEx>(InstanceComparer<ITableOfContentsItemEx>.Instance);
                    foreach (var block in controller.Blocks)
                    {
                        // Top-level blocks start with no parent and no previous leaf, so each one
                        // always becomes a group.
                        LoadRecuresive(controller.DocumentHandle, block, selectionList, items, null, null, 0);
                    }
                }
                /// <summary>
                /// Turns one block into items and recurses into its sub-blocks, passing along the
                /// last leaf seen. For example, take a block with [risk item A, headerless
                /// sub-block B]. A becomes a leaf under the block's group, and B's contents are
                /// attached as children of leaf A. If B came before any leaf, previousLeaf would be
                /// null and B would get its own group.
                /// </summary>
                private static void LoadRecuresive(DocumentHandle dochand, IRiskItemCollectionEditorBlockController block, HashSet<ITableOfContentsItemEx> selectedItem, List<ITableOfContentsItemEx> target, ITableOfContentsItemEx parent,
                    ITableOfContentsItemEx? previousLeaf, int stack)
                {
                    // Depth guard. The call at stack 101, that is more than 100 nested levels,
                    // throws.
                    if (stack > 100)
                    {
                        // Just in case if something goes wrong.
                        throw new Exception("eternal loop?");
                    }

                    ITableOfContentsItemEx base_;
                    // A headerless nested block that follows a leaf gets no group of its own and
                    // adds nothing to target. Its items go under that leaf instead.
                    if (block.ShowHeader || previousLeaf == null)
                    {
                        base_ = new TableOfContentsItemGroup(block, selectedItem, parent);
                        target.Add(base_);
                    }
                    else
                    {
                        base_ = previousLeaf;
                    }

                    // Holds the most recent leaf at this level, which is handed to the sub-blocks
                    // that follow it.
                    ITableOfContentsItemEx? leafItem = null;
                    foreach (var subItem in block.SubBlocks)
                    {
                        if (subItem.Type == RiskItemCollectionEditorBlockDefinitionType.RiskItemEditor)
                        {
                            // Leaves always hang under base_, which may be a group or, for folded
                            // blocks, the previous leaf.
                            leafItem = new TableOfContentsItemLeaf(dochand, subItem.RiskItemEditorController.RiskItem, selectedItem, base_);
                            base_.ChildList.Add(leafItem);
                        }
                        else
                        {
                            LoadRecuresive(dochand, subItem.SubBlockController, selectedItem, base_.ChildList, base_, leafItem, stack + 1);
                        }
                    }
                }

                public ExpandStateEnum ExpandState
                {
                    get
                    {
                        return state;
                    }
                    set
                    {
                        // Persists and notifies only on a real change, so setting the same value
                        // writes nothing.
                        if (value != state)
                        {
                            state = value;
                            userVariableService.SetObject(USER_VARIABLE_KEY, value);
                            PropertyChanged?.Invoke(this, new(nameof(ExpandState)));
                        }
                    }
                }

                IReadOnlyList<ITableOfContentsItem> ITableOfContents.Items => items;
                /// <summary>
                /// Passed straight through from the controller on each read.
                /// </summary>
                public ISearch? SearchSource => controller.SearchSource;
                public event PropertyChangedEventHandler? PropertyChanged;
            }

            private readonly CeTextBlock title;
            private readonly CeTextBlock subTitle;
            private readonly Grid collectionInfoGrid;
            private readonly StackPanel innerContent;
            private readonly IRiskItemCollectionEditorController controller;
            private readonly IRiskItemCollectionEditorBlockFactory blockFactory;
            private readonly IUITranslator translator;
            private readonly IDispatcher dispatcher;

            /// <summary>
            /// Grows as blocks are appended. During lazy population it can hold fewer entries than
            /// controller.Blocks.
            /// </summary>
            private readonly List<BlockContainer> loadedBlocks;
            private readonly TableOfContents toc;

            /// <summary>
            /// Applied to each block when it is created in AppendBlocks and to loaded blocks on
            /// change, so blocks added later still get the current value.
            /// </summary>
            private bool isReadOnly;
            private bool isDisposed;

            /// <summary>
            /// The CA2000 warning is suppressed for this constructor.
            /// </summary>
            [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "<Pending>")]
            public RiskItemCollectionEditor(
                IRiskItemCollectionEditorController controller,
                IRiskItemCollectionEditorBlockFactory blockFactory,
                IUITranslator translator,
                IWpfDispatcher dispatcher, IUserHostVariableService userVariableService)
            {
                this.controller = controller;
                this.blockFactory = blockFactory;
                this.translator = translator;
                this.dispatcher = dispatcher;

                loadedBlocks = new();

                toc = new(controller, userVariableService);

                // The theme style supplies the background used for both the grid and the border,
                // plus the grid margin.
                var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RiskCollectionEditor);

                var mainGrid = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush(),
                    Margin = style.Layout.Margin,
                };

                this.Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush();
                this.Child = mainGrid;

                // One star column. Row 0 is auto-sized for the heading, and row 1 takes the
                // remaining height for the blocks.
                mainGrid.ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Star) });
                mainGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Auto) });
                mainGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Star) });

                // AddElement takes column then row. The title, subtitle and info grid go into rows
                // 0, 1 and 2 of this single-column grid.
                var innerHeadingGrid = mainGrid.AddElement(new Grid
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                }, 0, 0);

                innerHeadingGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Auto) });
                innerHeadingGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Auto) });
                innerHeadingGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Auto) });

                title = innerHeadingGrid.AddElement(
                    new CeTextBlock(CeVisualElement.RiskCollectionEditorTitle, controller.Title.Translate(translator)), 0, 0);

                subTitle = innerHeadingGrid.AddElement(
                    new CeTextBlock(CeVisualElement.RiskCollectionEditorSubTitle, controller.SubTitle.Translate(translator)), 0, 1);

                collectionInfoGrid = innerHeadingGrid.AddElement(new Grid()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                }, 0, 2);

                // Names go in the auto column and values in the star column, each at least 100
                // device-independent pixels wide.
                collectionInfoGrid.ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Auto), MinWidth = 100 });
                collectionInfoGrid.ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Star), MinWidth = 100 });

                // for: Blocks
                innerContent = mainGrid.AddElement(new StackPanel()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Orientation = Orientation.Vertical
                }, 0, 1);

                // Fills the info grid and sets title and subtitle visibility before the controller
                // subscription is made.
                SetText();

                controller.PropertyChanged += Controller_PropertyChanged;
                // Lazy path: the blocks are queued, and each step dequeues one and appends it
                // through dispatcher.InvokeAsync. If blocks remain, the next step is scheduled
                // through Async.DoWithDelay(20, ...) at BelowNormal thread priority and returns to
                // the dispatcher, so the UI gains one block per round.
                if (controller.AllowLazyPopulation)
                {
                    var queue = new Queue<IRiskItemCollectionEditorBlockController>(controller.Blocks);
                    // Declared with a no-op first so the lambda assigned next can refer to itself.
                    Action work = () => { };
                    work = () =>
                    {
                        if (queue.TryDequeue(out var block))
                        {
                            dispatcher.InvokeAsync(() =>
                            {
                                // After disposal AppendBlocks returns at once. The remaining steps
                                // still dequeue, but they append nothing.
                                AppendBlocks([block]);
                                if (queue.Count > 0)
                                {
                                    Async.DoWithDelay(20, () => dispatcher.Invoke(work), ThreadPriority.BelowNormal);
                                }
                            }, DispatcherPriority.Normal);
                        }
                    };

                    work();
                }
                else
                {
                    // Eager path: every block is created synchronously inside the constructor.
                    AppendBlocks(controller.Blocks);
                }
            }

            /// <summary>
            /// Any property change on the controller or on an info entry rebuilds the whole
            /// heading.
            /// </summary>
            private void Controller_PropertyChanged(object? sender, PropertyChangedEventArgs e)
            {
                SetText();
            }

            private void AppendBlocks(IReadOnlyList<IRiskItemCollectionEditorBlockController> blocks)
            {
                // Stops blocks, including lazily queued ones, from being created after disposal.
                if (isDisposed) return;
                foreach (var block in blocks)
                {
                    // Each new block gets the current read-only flag before its element is added
                    // to the stack.
                    var blockUI = blockFactory.Create(block);
                    blockUI.IsReadOnly = this.isReadOnly;
                    loadedBlocks.Add(new(block, blockUI));

                    innerContent.Children.Add(blockUI.Element);
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return isReadOnly;
                }
                set
                {
                    if (isReadOnly != value)
                    {
                        isReadOnly = value;
                        UpdateIsReadOnly();
                    }
                }
            }

            /// <summary>
            /// Reaches only blocks already loaded. Blocks appended later read isReadOnly in
            /// AppendBlocks.
            /// </summary>
            private void UpdateIsReadOnly()
            {
                foreach (var block in loadedBlocks)
                {
                    block.Block.IsReadOnly = isReadOnly;
                }
            }

            FrameworkElement IRiskItemCollectionEditor.Element => this;
            ITableOfContents IRiskItemCollectionEditor.TableOfContents => toc;

            /// <summary>
            /// Runs once. The flag is set before the blocks are disposed, so pending lazy appends
            /// skip, and the list is cleared afterwards.
            /// </summary>
            void IDisposable.Dispose()
            {
                if (!isDisposed)
                {
                    controller.PropertyChanged -= Controller_PropertyChanged;
                    isDisposed = true;
                    foreach (var block in loadedBlocks)
                    {
                        block.Block.Dispose();
                    }
                    this.loadedBlocks.Clear();
                }
            }

            private void SetText()
            {
                // Rebuilds the info grid from scratch: one auto row per entry, with the name in
                // column 0 and the value in column 1 of row i.
                collectionInfoGrid.RowDefinitions.Clear();
                collectionInfoGrid.Children.Clear();

                int i = 0;
                foreach (var entry in controller.CollectionInfo)
                {
                    collectionInfoGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Auto) });
                    collectionInfoGrid.AddElement(new CeTextBlock(CeVisualElement.RiskCollectionEditorCollectionInfoName, entry.Name.Translate(translator)), 0, i);
                    collectionInfoGrid.AddElement(new CeTextBlock(CeVisualElement.RiskCollectionEditorCollectionInfoValue, entry.Value.Translate(translator)), 1, i);
                    // Removing before adding keeps repeated SetText calls from stacking duplicate
                    // handlers on the same entry.
                    entry.PropertyChanged -= Controller_PropertyChanged;
                    entry.PropertyChanged += Controller_PropertyChanged;
                    i += 1;
                }

                var text = controller.Title.Translate(translator);
                title.Text = text;
                // The title is hidden when its translation is null, empty or whitespace, and the
                // subtitle is handled the same way.
                title.SetVisibility(string.IsNullOrWhiteSpace(text) == false);

                var text2 = controller.SubTitle.Translate(translator);
                subTitle.Text = text2;
                subTitle.SetVisibility(string.IsNullOrWhiteSpace(text2) == false);
            }

            /// <summary>
            /// Runs on the dispatcher. It retranslates the heading first and then each loaded
            /// block.
            /// </summary>
            public void UpdateLanguage()
            {
                dispatcher.Invoke(() =>
                {
                    SetText();
                    foreach (var block in loadedBlocks)
                    {
                        block.Block.UpdateLanguage();
                    }
                });
            }
        }
    }
}
