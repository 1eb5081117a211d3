/*
 * Builds the WPF editor that lists the measures of a risk and lets the user add, edit and act on
 * them. The factory passes its injected services to a private Border-based editor. That editor
 * shows a heading, an add button and a vertical stack holding one MeasureBlock per measure in the
 * controller's collection. The stack stays in step with the collection through CollectionChanged:
 * blocks are reused by reference identity, and blocks whose measure is gone are disposed, which
 * unregisters their data content from the lookup service. Each block binds a text box to the
 * measure's original text, asks before overwriting an edited measure, shows a modified marker with
 * a tooltip and offers a per-measure menu; in the measure-details mode it also embeds a
 * measure-plan editor with an image picker.
 */
using Seldavio.Globalization;
using Seldavio.Measures.Editor;
using Seldavio.Services.FileSystem;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.UserFunctions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Risks.Editor
{
  [AutoRegister]
  public sealed class RiskMeasureEditorFactory : IRiskMeasureEditorFactory
  {
    /// <summary>
    /// The IC wrappers are stored as given; their Instance values are read on every Create call and
    /// passed to the new editor.
    /// </summary>
    private readonly IC<IUITranslator> translator;
    private readonly IC<IRiskMeasureContextItemService> contextMenuService;
    private readonly IC<IWpfMenuManager> menuManager;
    private readonly IC<IWpfMenuToControlBinderFactory> wpfMenuToControlBinderFactory;
    private readonly IC<IWpfDataToContentLookupService> dataToContentLookupService;
    private readonly IC<IMeasurePlanMeasureEditorFactory> measurePlanMeasureEditorFactory;
    private readonly IC<IQuestionResolverManager> questionResolver;


    public RiskMeasureEditorFactory(
      IC<IUITranslator> translator,
      IC<IRiskMeasureContextItemService> contextMenuService,
      IC<IWpfMenuManager> menuManager,
      IC<IWpfMenuToControlBinderFactory> wpfMenuToControlBinderFactory,
      IC<IWpfDataToContentLookupService> dataToContentLookupService,
      IC<IMeasurePlanMeasureEditorFactory> measurePlanMeasureEditorFactory,
      IC<IQuestionResolverManager> questionResolver)
    {
      this.translator = translator;
      this.contextMenuService = contextMenuService;
      this.menuManager = menuManager;
      this.wpfMenuToControlBinderFactory = wpfMenuToControlBinderFactory;
      this.dataToContentLookupService = dataToContentLookupService;
      this.measurePlanMeasureEditorFactory = measurePlanMeasureEditorFactory;
      this.questionResolver = questionResolver;
    }


    IRiskMeasureEditor IRiskMeasureEditorFactory.Create(IRiskMeasureEditorController controller)
    {
      // Only the default view type produces an editor here; every other ViewType value falls
      // through to the exception below.
      if (controller.ViewType == MeasureViewType.Default)
        return new DefaultViewRiskMeasureEditor(
          controller,
          translator.Instance,
          contextMenuService.Instance,
          menuManager.Instance,
          wpfMenuToControlBinderFactory.Instance,
          dataToContentLookupService.Instance,
          measurePlanMeasureEditorFactory.Instance,
          questionResolver.Instance);
      else
      {
        FixLater.Do("Detta är en del av C4-I383");
        throw new NotImplementedException("Cannot handle detailed view right now...");
      }
    }


    /// <summary>
    /// A Border whose single child is a grid, so the editor itself serves as the FrameworkElement
    /// returned through IRiskMeasureEditor.Element.
    /// </summary>
    private sealed class DefaultViewRiskMeasureEditor : Border, IRiskMeasureEditor
    {
      /// <summary>
      /// Holds only MeasureBlock children, kept in the same order as controller.Measures;
      /// UpdateContent depends on that order when it compares blocks with measures index by index.
      /// </summary>
      private readonly StackPanel content;
      private readonly IRiskMeasureEditorController controller;
      private readonly IUITranslator translator;
      private readonly IRiskMeasureContextItemService contextMenuService;
      private readonly IWpfMenuManager menuManager;
      private readonly IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory;
      private readonly IWpfDataToContentLookupService dataToContentLookupService;
      private readonly IMeasurePlanMeasureEditorFactory measurePlanMeasureEditorFactory;
      private readonly IQuestionResolverManager questionResolver;
      /// <summary>
      /// Static, so every editor instance shares it: one list of type items per language, built at
      /// most once and read under a lock in GetComboItems.
      /// </summary>
      private static readonly Dictionary<LanguageEnum, IReadOnlyList<TypeComboItem>> comboItemsByLanguage = new();


      public DefaultViewRiskMeasureEditor(
        IRiskMeasureEditorController controller,
        IUITranslator translator,
        IRiskMeasureContextItemService contextMenuService,
        IWpfMenuManager menuManager,
        IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory,
        IWpfDataToContentLookupService dataToContentLookupService,
        IMeasurePlanMeasureEditorFactory measurePlanMeasureEditorFactory,
        IQuestionResolverManager questionResolver)
      {
        this.MinHeight = 60;

        this.questionResolver = questionResolver;
        this.controller = controller;
        this.translator = translator;
        this.contextMenuService = contextMenuService;
        this.menuManager = menuManager;
        this.wpfMenuToControlBinderFactory = wpfMenuToControlBinderFactory;
        this.dataToContentLookupService = dataToContentLookupService;
        this.measurePlanMeasureEditorFactory = measurePlanMeasureEditorFactory;

        // Two columns (auto-width for the button, star for the list) and two auto rows: row 0
        // holds the heading across both columns, row 1 holds the add button and the measure stack
        // side by side.
        var grid = new Grid()
        {
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Stretch,
        };

        grid.ColumnDefinitions.Add(new() { Width = new GridLength(1, GridUnitType.Auto) });
        grid.ColumnDefinitions.Add(new() { Width = new GridLength(1, GridUnitType.Star) });

        grid.RowDefinitions.Add(new() { Height = new GridLength(1, GridUnitType.Auto) });
        grid.RowDefinitions.Add(new() { Height = new GridLength(1, GridUnitType.Auto) });

        _ = grid.AddElement(new CeTextBlockTranslatable(CeVisualElement.MainTextBlock, "Kommentar/Åtgärdsförslag¤".ToTranslatable(), translator),
          row: 0,
          column: 0,
          rowSpan: 1,
          columnSpan: 2);

        var add = grid.AddElement(
          new CeButton(
            "Lägg till¤".ToTranslatable(),
            translator,
            AddClick),
          row: 1,
          column: 0,
          rowSpan: 1,
          columnSpan: 1);

        // Bottom alignment keeps the add button at the foot of its cell, next to the last measure
        // block rather than the first.
        add.VerticalAlignment = VerticalAlignment.Bottom;
        add.HorizontalAlignment = HorizontalAlignment.Left;

        content = grid.AddElement(new StackPanel()
        {
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Stretch,
          Orientation = Orientation.Vertical,
        },
          row: 1,
          column: 1,
          rowSpan: 1,
          columnSpan: 1);

        Child = grid;

        // Must run after content is assigned, since UpdateContent reads and fills that panel; it
        // builds one block per measure already in the collection.
        UpdateContent();

        // The add button is shown only while the editor is enabled, and the handler keeps that
        // rule in force after later IsEnabled changes.
        IsEnabledChanged += (sender, e) => setVisibility();

        void setVisibility()
        {
          add.SetVisibility(IsEnabled);
        }

        setVisibility();

        // Every change to the collection, whether an add, a removal or a reorder, goes through
        // UpdateContent, which works out the smallest update it can make to the block list.
        controller.Measures.CollectionChanged += (s, e) => UpdateContent();
      }


      private void AddClick(CeButton button, RoutedEventArgs eventArgs)
      {
        // The menu is built on each click from the controller's current state and opened at once
        // on the button through ForceOpen.
        var contextMenuSource = contextMenuService.GetContextMenuSource(controller);

        contextMenuService.AttatchContextMenu(
          button,
          contextMenuSource,
          new ContextMenuActionCallback<IRiskMeasureContextMenu>(m =>
          {
            // The chosen menu entry supplies both the controller and the measure type; the new
            // measure is added to the collection, and the CollectionChanged handler subscribed in
            // the constructor then builds its block.
            var measure = m.EditorController.Measures.New();
            measure.Type = m.Type;
            m.EditorController.Measures.Add(measure);
          }))
          .ForceOpen();
      }


      /// <summary>
      /// Brings the block stack in line with controller.Measures. If the existing blocks still
      /// match the first measures one for one by reference, only blocks for the extra measures are
      /// appended. Otherwise the stack is rebuilt, reusing blocks that still have a measure.
      /// </summary>
      private void UpdateContent()
      {
        var measureBlocks = content.GetChildren().OfType<MeasureBlock>().ToArray();
        var measures = controller.Measures.ToArray();

        // Fewer measures than blocks means at least one block must go, so the append-only path
        // cannot apply. Example: blocks for [A,B,C] and measures [A,C] take the rebuild path; A
        // and C are reused and B is disposed.
        var reGenerateThemAll = measures.Length < measureBlocks.Length;

        // Matching is by object identity, not value equality, so a block stays tied to the exact
        // measure instance it was built for.
        var comparer = InstanceComparer<IMeasure>.Instance;

        // Checks that every existing block still sits at the index of its measure. Example: blocks
        // [A,B,C] with measures [A,B,C,D] pass and D is appended; measures [B,A,C,D] fail at index
        // 0 and force a rebuild.
        if (!reGenerateThemAll)
          for (var i = 0; i < measureBlocks.Length; i++)
            if (!comparer.Equals(measures[i], measureBlocks[i].RiskMeasure))
            {
              reGenerateThemAll = true;
              break;
            }

        if (reGenerateThemAll)
        {
          // Indexes the current blocks by their measure so the rebuild can reuse them; entries
          // left in the dictionary at the end are the blocks whose measure has gone.
          var toRemove = measureBlocks.ToDictionary(x => x.RiskMeasure, x => x, comparer);

          // Clearing first detaches the reused blocks, because a WPF element can have only one
          // parent and must be removed before it is added again in its new position.
          content.Children.Clear();

          foreach (var measure in measures)
          {
            if (toRemove.TryGetValue(measure, out var measureBlock))
            {
              // Taking the entry out marks the block as kept, so the dispose loop below skips it;
              // a measure instance listed twice gets a fresh block the second time.
              toRemove.Remove(measure);
              content.Children.Add(measureBlock);
            }
            else
              content.Children.Add(new MeasureBlock(
                measure,
                controller.Measures,
                translator,
                menuManager,
                wpfMenuToControlBinderFactory,
                dataToContentLookupService,
                controller.DocumentHandle,
                measurePlanMeasureEditorFactory,
                controller.EditorContent,
                controller.ImmutableDataManager,
                controller.RiskViewMeasureType,
                questionResolver));
          }

          // Dispose unregisters each dropped block's data content from the lookup service; without
          // this, removed measures would stay registered.
          foreach (var kvp in toRemove)
            kvp.Value.Dispose();
        }
        else
        {
          // Only measures past the existing block count are new here, so each one gets a fresh
          // block at the end of the stack.
          foreach (var newMeasure in measures.Skip(measureBlocks.Length))
            content.Children.Add(new MeasureBlock(
              newMeasure,
              controller.Measures,
              translator,
              menuManager,
              wpfMenuToControlBinderFactory,
              dataToContentLookupService,
              controller.DocumentHandle,
              measurePlanMeasureEditorFactory,
              controller.EditorContent,
              controller.ImmutableDataManager,
              controller.RiskViewMeasureType,
              questionResolver));
        }
      }


      /// <summary>
      /// Builds one combo item per MeasureType value with its translated name, caches the list for
      /// the translator's current language, and returns the cached list on later calls for that
      /// language. The lock guards the shared static dictionary.
      /// </summary>
      private static IReadOnlyList<TypeComboItem> GetComboItems(IUITranslator translator)
      {
        lock (comboItemsByLanguage)
          return comboItemsByLanguage.GetOrAdd(
            translator.Language,
            () => EnumUtil.GetValues<MeasureType>()
              .Select(x => new TypeComboItem(x, x.ToString(), x.GetName().Translate(translator)))
              .ToArray());
      }


      /// <summary>
      /// A combo entry for one measure type. Key is the enum value's ToString and Text is its
      /// translated name; the entry has no icon and is never disabled.
      /// </summary>
      private sealed record TypeComboItem : IComboItem
      {
        public TypeComboItem(
          MeasureType Type,
          string Key,
          string Text)
        {
          this.Type = Type;
          this.Key = Key;
          this.Text = Text;
        }


        public MeasureType Type { get; init; }
        public string Key { get; init; }
        public string Text { get; init; }


        BitmapSource? IComboItem.Icon => null;
        bool IComboItem.IsDisabled => false;
      }


      /// <summary>
      /// Shows and edits one measure. Row 0 holds the text box, the modified marker and the button
      /// column; row 1 holds the measure-plan editor in details mode. Dispose must be called when
      /// the block is dropped so its data content is unregistered.
      /// </summary>
      private sealed class MeasureBlock : Grid
      {
        /// <summary>
        /// Registered with the lookup service in the constructor and unregistered in Dispose.
        /// </summary>
        private readonly IDataHandlingContent<DataId>? dataHandlingContent;
        private readonly IWpfDataToContentLookupService dataToContentLookupService;
        /// <summary>
        /// Both tooltip fields stay null until the measure text is first reported as changed; they
        /// are then created once and only shown or hidden afterwards.
        /// </summary>
        private MeasureTooltipControl? tooltipControl;
        private Border? tooltipControlContainer;


        public MeasureBlock(
          IMeasure measure,
          IObservableCollection<IMeasure> parentCollection,
          IUITranslator translator,
          IWpfMenuManager menuManager,
          IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory,
          IWpfDataToContentLookupService dataToContentLookupService,
          DocumentHandle documentHandle,
          IMeasurePlanMeasureEditorFactory measurePlanMeasureEditorFactory,
          IEditorContent editorContent,
          Data.Contract.IImmutableDataManager immutableDataManager,
          RiskViewMeasureTypeEnum riskViewMeasureType,
          IQuestionResolverManager questionResolver
          )
        {
          HorizontalAlignment = HorizontalAlignment.Stretch;
          VerticalAlignment = VerticalAlignment.Stretch;

          // Columns, left to right: the text area (star, at least 100 wide), an 8-pixel gap, a
          // fixed 22-pixel column for the small buttons, and another 8-pixel gap.
          ColumnDefinitions.Add(new ColumnDefinition
          {
            Width = new GridLength(1, GridUnitType.Star),
            MinWidth = 100
          });

          ColumnDefinitions.Add(new ColumnDefinition
          {
            MinWidth = 8,
            MaxWidth = 8,
          });

          ColumnDefinitions.Add(new ColumnDefinition
          {
            MinWidth = 22,
            MaxWidth = 22,
          });

          ColumnDefinitions.Add(new ColumnDefinition
          {
            MinWidth = 8,
            MaxWidth = 8,
          });

          RowDefinitions.Add(new RowDefinition
          {
            Height = new GridLength(1, GridUnitType.Auto),
          });

          RowDefinitions.Add(new RowDefinition
          {
            Height = new GridLength(1, GridUnitType.Auto),
          });

          // Passed to MeasureTooltipControl as a factory rather than built here, so the tooltip
          // content is created by that control. It shows a header and the measure's current text,
          // capped at 700 by 500 with word ellipsis.
          FrameworkElement createMeasureOriginalToolTip()
          {
            var tooltipContainer = new StackPanel
            {
              Orientation = Orientation.Vertical,
            };

            var header = new TextBlock
            {
              Text = "Åtgärd (redigerad)¤rubrik för åtgärd vars åtgärdstext skiljer sig from det ursprungliga förslaget".ToTranslatable().Translate(translator),
              Margin = new Thickness(4),
              FontSize = 10,
              FontStyle = System.Windows.FontStyles.Italic,
              TextWrapping = TextWrapping.Wrap,
            };

            var measureTextBlock = new TextBlock
            {
              Text = measure.MeasureText ?? "",
              Margin = new Thickness(4),
              MaxWidth = 700,
              MaxHeight = 500,
              TextWrapping = TextWrapping.Wrap,
              TextTrimming = TextTrimming.WordEllipsis,
            };

            tooltipContainer.Children.Add(header);
            tooltipContainer.Children.Add(measureTextBlock);

            return tooltipContainer;
          };

          // The text box shows the measure type's name as its label and is bound to
          // OriginalMeasure by property name, so it edits the original proposal text, not
          // MeasureText.
          var tb = this.AddElement(new CeTextBoxWithLabelBoundWithRightMargin(
            measure.Type.GetName(),
            translator,
            multiline: true,
            measure,
            nameof(measure.OriginalMeasure))
          { },
             row: 0,
             column: 0,
             rowSpan: 1,
             columnSpan: 1);

          tb.LostFocus += (s, e) =>
          {
            // Asks only when the typed text differs from the stored original and the measure
            // already has its own MeasureText. Yes assigns the text and resets the fields tied to
            // it, No assigns the text only, and any other answer assigns nothing here.
            if (tb.Text != measure.OriginalMeasure && !measure.MeasureText.IsNullOrEmpty())
            {
              var answer = CeMessageBox.ShowYesNo(
                "Du ändrar ett åtgärdsförslag som har redigerats.\n\nVill du skriva över befintlig redigering?¤".ToTranslatable(),
                "Ja¤".ToTranslatable(),
                "Nej¤".ToTranslatable(),
                translator,
                IconEnum.Warning);

              if (answer == CeMessageBox.MessageBoxResult.Yes)
              {
                measure.OriginalMeasure = tb.Text;
                measure.ResetFieldsUponOriginalTextChanged();
              }
              else if (answer == CeMessageBox.MessageBoxResult.No)
              {
                measure.OriginalMeasure = tb.Text;
              }
            }
          };

          // Wraps every descendant of the text box so the lookup service can map document data ids
          // to these elements.
          dataHandlingContent = new DataIdHandlingContentForFrameworkElements(
            documentHandle,
            tb.GetAllDescendants());

          dataToContentLookupService.Register(dataHandlingContent);

          // Keeps the text box label in step when the measure's type changes, for measures that
          // raise PropertyChanged.
          if (measure is INotifyPropertyChanged observable1)
            observable1.PropertyChanged += (s, e) =>
            {
              if (e.PropertyName is nameof(measure.Type))
              {
                tb.LabelText = measure.Type.GetName();
              }
            };

          var right = this.AddElement(new StackPanel
          {
            Orientation = Orientation.Vertical,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(0)
          },
             row: 0,
             column: 2,
             rowSpan: 1,
             columnSpan: 1);

          var overflow = new SmallImageButton(
              IconResources.GetIcon(IconEnum.ThreeDotsVertical),
              translator,
              TString.Empty, CeVisualElement.MainButton)
          {
            Margin = new Thickness(1, 5, 1, 0),
            HorizontalContentAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Top,
          };

          overflow.Click += (s, e) =>
          {
            // A new ContextMenu is built on every click from the RISK_MEASURES menus, with a
            // context that carries the measure and its parent collection, then attached to the
            // overflow button and opened.
            var menuContainer = menuManager.GetMenues<IRiskMeasureMenuContext>(CommonApplicationContext.RISK_MEASURES);
            var contextMenu = new ContextMenu();
            var context = new RiskMeasureMenuContext(measure, parentCollection);
            wpfMenuToControlBinderFactory.GetContainer(
              menuContainer,
              new WpfMenuItemControlFactory<IRiskMeasureMenuContext>(
                contextMenu,
                new StaticMenuDataContextSource<IRiskMeasureMenuContext>(context)))
              .SetContext(context);

            overflow.ContextMenu = contextMenu;

            contextMenu.IsOpen = true;
          };

          right.Children.Add(overflow);

          var edit = new SmallImageButton(
              IconResources.GetIcon(IconEnum.InlineEditing),
              translator,
              TString.Empty, CeVisualElement.MainButton)
          {
            Margin = new Thickness(1, 5, 1, 0),
            Padding = new Thickness(5),
            HorizontalContentAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Top,
          };

          // The embedded measure-plan editor and the image button exist only in the
          // measure-details mode; in other modes row 1 stays empty and the edit button is never
          // added.
          if (riskViewMeasureType == RiskViewMeasureTypeEnum.MeasureDetails)
          {
            var m = measurePlanMeasureEditorFactory.CreateBlock(
              new MeasureBlockEditorController(
                documentHandle,
                measure,
                immutableDataManager,
                editorContent));

            this.AddElement(m.Element,
              row: 1,
              column: 0,
              rowSpan: 1,
              columnSpan: 1);

            edit.Click += (s, e) =>
            {
              // Joins the known image extensions into one filter pattern; for example, the
              // extensions .png and .jpg give "*.png;*.jpg", which fills both placeholders of the
              // file-dialog filter.
              var extensions = string.Join(";", BitmapSourceUtil.KnownImageExtensions.Select(x => "*" + x));

              var question = OpenFileQuestionResolver.GetQuestion(
                "openImageFile",
                "Välj bildfil¤".ToTranslatable(),
                "Bildfiler ([ARG0])|[ARG1]|Alla filer (*.*)|*.*¤".ToTranslatable(extensions, extensions),
                string.Empty,
                string.Empty,
                default(UserDirectoryType));

              // The chosen file name arrives in a callback; a blank or whitespace name, such as
              // from a cancelled dialog, adds no image.
              questionResolver.Resolve(question).AddCallback(answer =>
              {
                var filename = OpenFileQuestionResolver.GetFilename(answer);

                if (!string.IsNullOrWhiteSpace(filename))
                  m.ImageBar.AddImageFromFile(filename, true);
              });
            };

            right.Children.Add(edit);
          }

          // UpdateContent compares this instance by reference to decide whether the block can be
          // reused.
          this.RiskMeasure = measure;
          this.dataToContentLookupService = dataToContentLookupService;

          // Besides refreshing the label, this handler re-evaluates the modified marker whenever
          // MeasureText or OriginalMeasure changes.
          if (measure is INotifyPropertyChanged observable2)
            observable2.PropertyChanged += (s, e) =>
            {
              if (e.PropertyName is nameof(measure.Type))
              {
                tb.LabelText = measure.Type.GetName();
              }

              if (e.PropertyName is nameof(measure.MeasureText) or nameof(measure.OriginalMeasure))
              {
                UpdatedModifiedIndicator();
              }
            };

          // Creates the tooltip marker the first time the measure text is reported as changed and
          // overlays it at the right edge of the text box cell. After that it only toggles the
          // marker and sets the text box's extra right margin to 26 when visible, or 0 otherwise,
          // so the text does not run under the marker.
          void UpdatedModifiedIndicator()
          {
            bool isOriginalChanegd = measure.GetMeasureTextChanged();

            if (isOriginalChanegd)
            {
              if (tooltipControl == null)
              {
                tooltipControl = new MeasureTooltipControl(createMeasureOriginalToolTip);
                tooltipControlContainer = new Border
                {
                  Child = this.tooltipControl,
                  HorizontalAlignment = HorizontalAlignment.Right,
                  Margin = new Thickness(0, 0, 6, 0),
                };

                this.AddElement(tooltipControlContainer,
                 row: 0,
                 column: 0,
                 rowSpan: 1,
                 columnSpan: 1);
              }
            }

            if (tooltipControlContainer != null)
            {
              tooltipControlContainer.SetVisibility(isOriginalChanegd);
              tb.ExtraRightMargin = isOriginalChanegd ? 26 : 0;
            }
          }

          // Sets the marker's initial state for a measure that is already edited when the block is
          // created.
          UpdatedModifiedIndicator();

          // The overflow menu button is shown only while the block is enabled; the edit button's
          // visibility is not tied to this.
          IsEnabledChanged += (s, e) => setVisibility();

          void setVisibility()
          {
            overflow.SetVisibility(IsEnabled);
          }

          setVisibility();
        }


        /// <summary>
        /// Called by UpdateContent for blocks whose measure has left the collection; the block does
        /// not implement IDisposable, so this is the only point where it is cleaned up.
        /// </summary>
        public void Dispose()
        {
          if (dataHandlingContent is not null)
            dataToContentLookupService.Unregister(dataHandlingContent);
        }


        public IMeasure RiskMeasure { get; }
      }


      /// <summary>
      /// Hosts receive the editor itself as the element to place in the visual tree.
      /// </summary>
      FrameworkElement IRiskMeasureEditor.Element => this;
    }


    /// <summary>
    /// The menu context handed to the risk-measure menu items, so each item receives both the
    /// measure and the collection that holds it.
    /// </summary>
    private sealed record RiskMeasureMenuContext(IMeasure Measure, IObservableCollection<IMeasure> ParentCollection) : IRiskMeasureMenuContext
    { }
  }
}
