/*
 * Builds a WPF editor for a tree of risk item collections. The factory reads its services through
 * IC wrappers and creates one block per controller; blocks call back into CreateBlock for nested
 * sub-block definitions, so one factory builds the whole tree. Each block lays out a header row
 * (title, hidden-info text, not-applicable toggle, expand and collapse buttons) above a vertical
 * stack of child item editors and child blocks. Visible state is derived fresh from the controller
 * on every update, and controller property changes trigger that update. Read-only state, language
 * changes and disposal are passed down to every loaded child.
 */
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Seldavio.Risks.Editor;

[RefactorNote("Det är en blandning av klasser och interface i den här filen, borde delas upp i olika filer, kanske till och med olika namesapce")]
[AutoRegister]
public sealed class RiskItemCollectionEditorBlockFactory : IRiskItemCollectionEditorBlockFactory
{
    /// <summary>
    /// Each wrapper's Instance is read every time CreateBlock runs, so each new block gets whatever
    /// the wrapper returns at that moment.
    /// </summary>
    private readonly IC<IRiskItemEditorFactory> editorFactory;
    private readonly IC<IUITranslator> translator;
    private readonly IC<IWpfDispatcher> dispatcher;
    private readonly IC<IWpfDataToContentLookupService> contentLookupService;

    public RiskItemCollectionEditorBlockFactory(IC<IRiskItemEditorFactory> editorFactory,
        IC<IUITranslator> translator,
        IC<IWpfDispatcher> dispatcher,
        IC<IWpfDataToContentLookupService> contentLookupService)
    {
        this.editorFactory = editorFactory;
        this.translator = translator;
        this.dispatcher = dispatcher;
        this.contentLookupService = contentLookupService;
    }

    /// <summary>
    /// Forwards to CreateBlock, which nested blocks also call through their parent reference while
    /// loading sub-block definitions.
    /// </summary>
    IRiskItemCollectionEditorBlock IRiskItemCollectionEditorBlockFactory.Create(IRiskItemCollectionEditorBlockController controller)
    {
        return CreateBlock(controller);
    }

    private IRiskItemCollectionEditorBlock CreateBlock(IRiskItemCollectionEditorBlockController controller)
    {
        return new RiskItemCollectionEditorBlock(this, controller, editorFactory.Instance, translator.Instance, dispatcher.Instance, contentLookupService.Instance);
    }

    /// <summary>
    /// A Border whose child grid holds the header in row 0 and the child stack in row 1; the
    /// controller is the source of truth for applicability and expand state.
    /// </summary>
    private sealed class RiskItemCollectionEditorBlock : Border, IExpandable, INotifyPropertyChanged, IRiskItemCollectionEditorBlock, ITranslatableContent, IDisposable
    {
        /// <summary>
        /// One container per loaded definition, in load order; read-only, language and dispose
        /// propagation all walk this list, and it is cleared on dispose.
        /// </summary>
        private readonly List<BlockContainer> loadedBlocks = new List<BlockContainer>();
        private readonly StackPanel innerContent;
        /// <summary>
        /// The header fields and the three expand buttons stay null when the controller has
        /// ShowHeader false, so every use checks for null.
        /// </summary>
        private readonly CeTextBlock? header;

        private readonly CeTextBlock collapsedInfo;
        /// <summary>
        /// The hidden-item count inside this text is computed once, when the block is built.
        /// </summary>
        private readonly TString collapsedText;
        private readonly TString notApplicableText;
        const double COLLAPSED_OPACITY = 0.6;
        /// <summary>
        /// Created only when AllowSetNotApplicable is true; GetCurrentState also requires it to
        /// exist before treating the block as not applicable because of the Applicable flag.
        /// </summary>
        private readonly CeToggleButton? toggleNA;
        private readonly ExpandCollapseButton? expandCollapseButton;
        private readonly ExpandAllButton? expandAll;
        private readonly CollapseAllButton? collapseAll;

        private readonly RiskItemCollectionEditorBlockFactory parent;
        private readonly IRiskItemCollectionEditorBlockController controller;
        private readonly IRiskItemEditorFactory editorFactory;
        private readonly IUITranslator translator;
        /// <summary>
        /// Cleanup steps run once during Dispose, after the children are disposed; currently only
        /// the content lookup unregistration.
        /// </summary>
        private readonly List<Action> disposeActions = new List<Action>();
        private bool isDisposed;

        public RiskItemCollectionEditorBlock(RiskItemCollectionEditorBlockFactory parent, IRiskItemCollectionEditorBlockController controller, IRiskItemEditorFactory editorFactory, IUITranslator translator, IWpfDispatcher dispatcher, IWpfDataToContentLookupService contentLookupService)
        {
            this.parent = parent;
            this.controller = controller;
            this.editorFactory = editorFactory;
            this.translator = translator;

            // AddElement is called as (element, column, row), so the header grid goes to row 0 and
            // the inner stack panel to row 1.
            Grid MainGrid;

            MainGrid = new Grid()
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(8, 1, 0, 1),
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    },
                    new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    }
                }
            };
            Child = MainGrid;

            // The red tint only shows on nested blocks, because the root level gets zero border
            // thickness below.
            BorderBrush = new SolidColorBrush(WpfStylist.VisualTheme.ColorPalette
                .GetColor(ColorPaletteEnum.RED)
                .BlendWith(Colors.Transparent, 0.5));
            CornerRadius = new CornerRadius(0);
            // Root blocks have no left border or indent; nested blocks get a thin left edge and a
            // 2 pixel indent, so each nesting level shifts right.
            if (controller.IsRootLevel)
            {
                BorderThickness = new Thickness(0, 0, 0, 0);
                Margin = new Thickness(0, 0, 0, 2);
            }
            else
            {
                BorderThickness = new Thickness(0.5, 0, 0, 0);
                Margin = new Thickness(2, 0, 0, 2);
            }

            Grid HeaderGrid = MainGrid
                .AddElement(new Grid()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                }, 0, 0);
            HeaderGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });
            // Six header columns: 0 title, 1 hidden-info text (the only star column, taking the
            // spare width), 2 not-applicable toggle, 3 expand all, 4 collapse all, 5
            // expand/collapse.
            HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Auto)
            });
            HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Star)
            });
            HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Auto)
            });
            HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Auto)
            });
            HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Auto)
            });
            HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Auto)
            });


            if (controller.ShowHeader)
            {
                // The root block's expand-all button uses the two-step ExpandAllChilds; nested
                // blocks use ExpandAll.
                Action expandAllAction = controller.IsRootLevel
                    ? (ExpandAllChilds)
                    : (ExpandAll);


                expandAll = HeaderGrid.AddElement(
                    new ExpandAllButton(translator,
                        TString.Empty,
                        CeVisualElement.RiskCollectionEditorHeader,
                        expandAllAction),
                    3, 0);


                collapseAll = HeaderGrid.AddElement(
                    new CollapseAllButton(translator,
                        TString.Empty,
                        CeVisualElement.RiskCollectionEditorHeader,
                        CollapseAll),
                    4, 0);

                expandCollapseButton = HeaderGrid.AddElement(
                    new ExpandCollapseButton(translator,
                        TString.Empty,
                        controller,
                        CeVisualElement.RiskCollectionEditorHeader),
                    5, 0);

                // Both handlers are attached only when the expanded state can change; the
                // not-applicable toggle calls UpdateContentVisible itself, so it does not rely on
                // this subscription.
                if (controller.CanChangeExpandedState)
                {
                    HeaderGrid.MouseDown += (s, e) =>
                    {
                        // A left double click on the header only expands; it does nothing when the
                        // block is expanded or not applicable.
                        if (e.ClickCount == 2 && e.ChangedButton == MouseButton.Left && GetCurrentState() == VisibleStateEnum.Collapsed)
                        {
                            controller.ExpandState = ExpandStateEnum.Expanded;
                        }
                    };


                    ((INotifyPropertyChanged)controller).PropertyChanged += (s, e) =>
                    {
                        // Both properties refresh the view, but only ExpandState is raised again
                        // from this block so that IExpandable listeners see the change here.
                        if (e.PropertyName == nameof(IExpandable.ExpandState) || e.PropertyName == nameof(IRiskItemCollectionEditorBlockController.Applicable))
                        {
                            UpdateContentVisible();

                            if (e.PropertyName == nameof(IExpandable.ExpandState))
                                PropertyChanged?.Invoke(this, new(nameof(IExpandable.ExpandState)));
                        }
                    };
                }


                string headerText = controller.Name.Translate(translator);


                header = HeaderGrid.AddElement(new CeTextBlock(CeVisualElement.RiskCollectionEditorHeader,
                    headerText),
                    0, 0);

                // Links the header element to the document's schema header id in the lookup
                // service; the matching Unregister is queued for Dispose.
                var dataToContent = new DataToSingleElementContent<SchemaHeaderId>(controller.DocumentHandle, header, controller.HeaderId, IdComparer<SchemaHeaderId>.Instance);

                contentLookupService.Register(dataToContent);
                disposeActions.Add(() => contentLookupService.Unregister(dataToContent));
            }

            notApplicableText = "Ej applicerbart¤".ToTranslatable();
            // The count is the sum of TotalCount over the direct sub-block definitions; for
            // example three definitions with totals 2, 0 and 5 give "7" as the argument.
            collapsedText = "([ARG0] dolda poster)¤".ToTranslatable(controller.SubBlocks.Sum(x => x.TotalCount()).ToString());

            // Created even when there is no header, so UpdateContentVisible can always set its
            // visibility and text without a null check.
            collapsedInfo = HeaderGrid.AddElement(new CeTextBlock(CeVisualElement.RiskCollectionEditorHeader, string.Empty)
            {
                Opacity = COLLAPSED_OPACITY,
                HorizontalAlignment = HorizontalAlignment.Right
            }, 1, 0);

            if (controller.AllowSetNotApplicable)
            {
                toggleNA = HeaderGrid.AddElement(new CeToggleButton(
                        new CeToggleButtonController(TString.Empty,
                            translator,
                            s =>
                            {
                                controller.Applicable = s;
                                UpdateContentVisible();
                            }),
                        WpfStylist.VisualTheme.GetStyle(CeVisualElement.CeToggleButtonNA), controller.Applicable)
                {
                    Margin = new Thickness(8, 5, 8, 4),
                    VerticalAlignment = VerticalAlignment.Bottom,
                }, 2, 0);
            }

            innerContent = MainGrid
                .AddElement(new StackPanel
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Orientation = Orientation.Vertical
                }, 0, 1);


            // Visibility is settled before any children load, so later children are added to a
            // panel that is already shown or hidden.
            UpdateContentVisible();

            if (controller.AllowLazyPopulation)
            {
                // Lazy loading copies the definitions into a queue; each Load dequeues one, builds
                // it on the dispatcher at Normal priority and, if more remain, schedules the next
                // Load after a short delay, so each sub-block is built in its own dispatcher turn.
                var queue = new Queue<RiskItemCollectionEditorBlockDefinition>(controller.SubBlocks);
                void Load()
                {
                    if (queue.TryDequeue(out var d))
                    {
                        dispatcher.InvokeAsync(() =>
                        {
                            // LoadSubBlocks returns early once the block is disposed, so queued
                            // loads that run after Dispose add nothing.
                            LoadSubBlocks(d.ToSingleElementArray());

                            if (queue.Count > 0)
                            {
                                Async.DoWithDelay(1, () => dispatcher.Invoke(Load), ThreadPriority.Highest);
                            }
                        }, System.Windows.Threading.DispatcherPriority.Normal);
                    }
                }

                Load();
            }
            else
            {
                LoadSubBlocks(controller.SubBlocks);
            }

            // In lazy mode nothing may be loaded yet; each later LoadSubBlocks call reapplies the
            // read-only flag to what it adds.
            UpdateIsReadOnly();
        }

        /// <summary>
        /// Pushes the flag into every loaded editor and nested block (nested blocks pass it on
        /// through their own setter) and disables the not-applicable toggle while read-only.
        /// </summary>
        private void UpdateIsReadOnly()
        {
            foreach (BlockContainer container in loadedBlocks)
            {
                if (container.Editor != null)
                {
                    container.Editor.IsReadOnly = isReadOnly;
                }

                if (container.Block != null)
                {
                    container.Block.IsReadOnly = isReadOnly;
                }
            }

            if (toggleNA != null)
            {
                toggleNA.IsEnabled = !isReadOnly;
            }
        }

        private bool isReadOnly;
        public bool IsReadOnly
        {
            get => isReadOnly;
            set
            {
                // Only a real change reapplies the flag to the children.
                if (isReadOnly != value)
                {
                    isReadOnly = value;
                    UpdateIsReadOnly();
                }
            }
        }

        /// <summary>
        /// Precedence: CannotBeApplicable first, then an unset Applicable flag (only when the
        /// toggle exists), then Collapsed; for example Applicable false with ExpandState Collapsed
        /// gives NotApplicable. Without a header, or when the state cannot change, the result is
        /// Expanded whatever ExpandState says.
        /// </summary>
        private VisibleStateEnum GetCurrentState()
        {
            VisibleStateEnum state = VisibleStateEnum.Expanded;

            if (controller.CannotBeApplicable)
            {
                state = VisibleStateEnum.NotApplicable;
            }
            else if (controller.AllowSetNotApplicable && toggleNA != null && !controller.Applicable)
            {
                state = VisibleStateEnum.NotApplicable;
            }
            else if (controller.ShowHeader && controller.CanChangeExpandedState && controller.ExpandState == ExpandStateEnum.Collapsed)
            {
                state = VisibleStateEnum.Collapsed;
            }

            return state;
        }

        private void UpdateContentVisible()
        {
            VisibleStateEnum state = GetCurrentState();

            if (header != null)
            {
                // Only the not-applicable state dims the title; a collapsed block keeps full
                // opacity.
                header.Opacity = state == VisibleStateEnum.NotApplicable
                ? COLLAPSED_OPACITY
                : 1.0;
            }

            // The child stack is shown only when expanded; the info text shows in both other
            // states.
            innerContent.SetVisibility(state == VisibleStateEnum.Expanded);
            collapsedInfo.SetVisibility(state != VisibleStateEnum.Expanded);

            if (expandCollapseButton != null)
            {
                // The single expand/collapse button is hidden when the block is not applicable or
                // its state is fixed; the two all-buttons are hidden only when not applicable.
                expandCollapseButton.Visibility = state == VisibleStateEnum.NotApplicable || !controller.CanChangeExpandedState
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }

            var buttonVisibility = state == VisibleStateEnum.NotApplicable ? Visibility.Collapsed : Visibility.Visible;
            if (expandAll != null)
            {
                expandAll.Visibility = buttonVisibility;
            }

            if (collapseAll != null)
            {
                collapseAll.Visibility = buttonVisibility;
            }

            switch (state)
            {
                case VisibleStateEnum.NotApplicable:
                    // A block that can never be applicable shows its own fixed message instead of
                    // the normal not-applicable text.
                    if (controller.CannotBeApplicable)
                    {
                        collapsedInfo.Text = "Ej tillgänglig i utvärderingsversion¤".ToTranslatable().Translate(translator);
                    }
                    else
                    {
                        collapsedInfo.Text = notApplicableText.Translate(translator);
                    }
                    break;
                case VisibleStateEnum.Collapsed:
                    collapsedInfo.Text = collapsedText.Translate(translator);
                    break;
                case VisibleStateEnum.Expanded:
                default:
                    break;
            }
        }

        /// <summary>
        /// Any definition whose Type is not RiskItemEditor is built as a nested block through the
        /// parent factory; every child's element is appended to the stack in definition order.
        /// </summary>
        private void LoadSubBlocks(IReadOnlyList<RiskItemCollectionEditorBlockDefinition> blocks)
        {
            if (isDisposed)
            {
                return;
            }

            foreach (RiskItemCollectionEditorBlockDefinition definition in blocks)
            {
                if (definition.Type == RiskItemCollectionEditorBlockDefinitionType.RiskItemEditor)
                {
                    IRiskItemEditor editor = editorFactory.Create(definition.RiskItemEditorController);
                    loadedBlocks.Add(new BlockContainer(definition, null, editor));
                    innerContent.Children.Add(editor.Element);
                }
                else
                {
                    IRiskItemCollectionEditorBlock block = parent.CreateBlock(definition.SubBlockController);
                    loadedBlocks.Add(new BlockContainer(definition, block, null));
                    innerContent.Children.Add(block.Element);
                }
            }

            UpdateIsReadOnly();
        }

        /// <summary>
        /// Each container holds either Block or Editor, never both, depending on the definition
        /// type.
        /// </summary>
        private sealed record BlockContainer(RiskItemCollectionEditorBlockDefinition Definition, IRiskItemCollectionEditorBlock? Block, IRiskItemEditor? Editor);

        FrameworkElement IRiskItemCollectionEditorBlock.Element => this;

        public ExpandStateEnum ExpandState
        {
            // Both NotApplicable and Collapsed are reported as Collapsed, so callers see Expanded
            // only when the children are actually shown.
            get => GetCurrentState() == VisibleStateEnum.Expanded ? ExpandStateEnum.Expanded : ExpandStateEnum.Collapsed;
            set
            {
                // Writes are ignored while not applicable, leaving the controller's stored state
                // unchanged.
                if (GetCurrentState() != VisibleStateEnum.NotApplicable)
                {
                    controller.ExpandState = value;
                }
            }
        }

        public bool CanChangeExpandedState => controller.CanChangeExpandedState
            && GetCurrentState() != VisibleStateEnum.NotApplicable;

        /// <summary>
        /// Re-translates the title and passes the language change to each loaded child that
        /// implements ITranslatableContent.
        /// </summary>
        void ITranslatableContent.UpdateLanguage()
        {
            if (header != null && controller.ShowHeader)
            {
                header.Text = controller.Name.Translate(translator);
            }


            foreach (var item in loadedBlocks)
            {
                (item.Block as ITranslatableContent)?.UpdateLanguage();
                (item.Editor as ITranslatableContent)?.UpdateLanguage();
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Repeated calls do nothing; children are disposed before this block's own cleanup actions
        /// run.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
            foreach (var container in loadedBlocks)
            {
                (container.Block as IDisposable)?.Dispose();
                (container.Editor as IDisposable)?.Dispose();
            }

            loadedBlocks.Clear();

            foreach (var action in disposeActions)
            {
                action();
            }

            disposeActions.Clear();
        }

        /// <summary>
        /// Uses the state read before expanding, so a block that was collapsed is first expanded
        /// and then has ExpandAllDescendants applied in the same call; a not-applicable block is
        /// left alone.
        /// </summary>
        private void ExpandAll()
        {
            var state = GetCurrentState();
            if (controller.CanChangeExpandedState && state == VisibleStateEnum.Collapsed)
            {
                controller.ExpandState = ExpandStateEnum.Expanded;
            }

            if (state != VisibleStateEnum.NotApplicable)
            {
                this.ExpandAllDescendants();
            }
        }

        /// <summary>
        /// Works in two steps: the first press sets Expanded only on descendant blocks; once every
        /// descendant block can change state and reports Expanded, the next press calls
        /// ExpandAllDescendants. All is true on an empty sequence, so with no descendant blocks the
        /// first press already calls ExpandAllDescendants.
        /// </summary>
        private void ExpandAllChilds()
        {
            var state = GetCurrentState();
            if (controller.CanChangeExpandedState && state == VisibleStateEnum.Collapsed)
            {
                controller.ExpandState = ExpandStateEnum.Expanded;
            }

            if (state != VisibleStateEnum.NotApplicable)
            {
                var existing = this.GetAllDescendants()
                    .OfType<IRiskItemCollectionEditorBlock>()
                    .OfType<IExpandable>();
                if (controller.IsRootLevel && existing.All(x => x.CanChangeExpandedState && x.ExpandState == ExpandStateEnum.Expanded))
                {
                    this.ExpandAllDescendants();
                    return;
                }
                this.SetExpandStateOnAllDescendantsOfType<IRiskItemCollectionEditorBlock>(ExpandStateEnum.Expanded);
            }
        }

        private void CollapseAll()
        {
            // All is true on an empty sequence, so a block with no item editors among its
            // descendants counts as fully collapsed.
            bool allCollapsed = this.GetAllDescendants()
                .OfType<IRiskItemEditor>()
                .OfType<IExpandable>()
                .All(x => x.CanChangeExpandedState && x.ExpandState == ExpandStateEnum.Collapsed);
            // Mirrors ExpandAllChilds: the first press collapses only item editors; at root level,
            // once they are all collapsed, the next press collapses this block and every nested
            // block.
            if (controller.IsRootLevel && allCollapsed)
            {
                controller.ExpandState = ExpandStateEnum.Collapsed;
                this.SetExpandStateOnAllDescendantsOfType<IRiskItemCollectionEditorBlock>(ExpandStateEnum.Collapsed);
                return;
            }
            this.SetExpandStateOnAllDescendantsOfType<IRiskItemEditor>(ExpandStateEnum.Collapsed);
        }

        /// <summary>
        /// Ordered only by name; GetCurrentState, not the enum order, decides precedence between
        /// these states.
        /// </summary>
        private enum VisibleStateEnum
        {
            Expanded,
            NotApplicable,
            Collapsed,
        }
    }
}
