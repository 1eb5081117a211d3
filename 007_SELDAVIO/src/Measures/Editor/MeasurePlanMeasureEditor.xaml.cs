/*
 * Builds the WPF editors for measures in a measure plan. A factory resolves its services from
 * containers on each call and passes them either to a whole-plan editor or to a single measure
 * block. The plan editor is a bordered vertical panel that calls UpdateContent on construction, on
 * a filter change and through a deferred dispatcher pass, and it forwards language changes to
 * every measure block among its children. Each measure block lays out one measure's type icon,
 * text, decided toggle, responsibility and date fields, notes and image bar. It writes edits back
 * to the measure and re-renders through one UpdateUI method whenever the measure reports a change
 * to a property it displays.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Globalization;
using Seldavio.Services.Meta;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Imaging.ImageBar;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.UserFunctions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Seldavio.Measures.Editor;

[AutoRegister]
public sealed partial class MeasurePlanMeasureEditorFactory(
	IC<IUITranslator> translator,
	IC<IWpfMenuManager> menuManager,
	IC<IImageBarFactory> imageBarFactory,
	IC<IWpfMenuToControlBinderFactory> wpfMenuToControlBinderFactory,
	IC<IWpfDataToContentLookupService> dataToContentLookupService,
	IC<IPropertyMetadataResolverManager> propertyMetadataResolver,
	IC<ISettingsDataService> settingsDataService
) : IMeasurePlanMeasureEditorFactory
{
	/// <summary>
	/// Resolves every service from its container at call time, so each editor gets the instances
	/// current when it is created. The image service is the exception: it comes from the
	/// controller's editor content, not from a container.
	/// </summary>
	IMeasurePlanMeasureEditor IMeasurePlanMeasureEditorFactory.Create(IMeasurePlanMeasureEditorController controller)
		=> new MeasureEditor(controller,
				translator.Instance,
				imageBarFactory.Instance,
				controller.EditorContent.ImageService,
				menuManager.Instance,
				wpfMenuToControlBinderFactory.Instance,
				dataToContentLookupService.Instance,
				propertyMetadataResolver.Instance,
				settingsDataService.Instance);

	/// <summary>
	/// Builds a lone block for the controller's measure with the same services the plan editor
	/// gives its blocks. The immutable data manager, editor content and document handle come from
	/// the block controller.
	/// </summary>
	IMeasureEditor IMeasurePlanMeasureEditorFactory.CreateBlock(IMeasureBlockEditorController controller)
		=> new MeasureEditor.MeasureBlock(controller.Measure,
				translator.Instance,
				controller.ImmutableDataManager,
				controller.EditorContent,
				imageBarFactory.Instance,
				menuManager.Instance,
				wpfMenuToControlBinderFactory.Instance,
				dataToContentLookupService.Instance,
				propertyMetadataResolver.Instance,
				settingsDataService.Instance,
				controller.DocumentHandle);

	private sealed partial class MeasureEditor : Border, IMeasurePlanMeasureEditor, ITranslatableContent
	{
		/// <summary>
		/// Vertical panel that is the Border's only child; UpdateLanguage scans its children for
		/// measure blocks.
		/// </summary>
		private readonly StackPanel content;
		private readonly IMeasurePlanMeasureEditorController controller;
		private readonly IUITranslator translator;
		private readonly IImageBarFactory imageBarFactory;
		private readonly IWpfMenuManager menuManager;
		private readonly ISettingsDataService settingsDataService;
		private readonly IImageService imageService;
		private readonly IWpfDataToContentLookupService dataToContentLookupService;
		private readonly IPropertyMetadataResolverManager propertyMetadataResolver;
		private readonly IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory;
		/// <summary>
		/// True while a dispatcher callback queued by ScheduleUpdate is still pending, so repeated
		/// requests collapse into one UpdateContent call.
		/// </summary>
		private bool updateScheduled;
		/// <summary>
		/// Starts as the controller's filter and is replaced by UpdateFilter, which is why it is
		/// not readonly.
		/// </summary>
		private IMeasuresFilterService filter;

		public MeasureEditor(IMeasurePlanMeasureEditorController controller,
			IUITranslator translator,
			IImageBarFactory imageBarFactory,
			IImageService imageService,
			IWpfMenuManager menuManager,
			IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory,
			IWpfDataToContentLookupService dataToContentLookupService,
			IPropertyMetadataResolverManager propertyMetadataResolver,
			ISettingsDataService settingsDataService)
		{
			// Keeps the editor at least 60 device-independent units tall even when the panel has
			// no children.
			MinHeight = 60;
			this.controller = controller;
			this.translator = translator;
			this.imageBarFactory = imageBarFactory;
			this.imageService = imageService;
			this.menuManager = menuManager;
			this.settingsDataService = settingsDataService;
			this.wpfMenuToControlBinderFactory = wpfMenuToControlBinderFactory;
			this.dataToContentLookupService = dataToContentLookupService;
			this.propertyMetadataResolver = propertyMetadataResolver;
			this.filter = controller.Filter;
			content = new StackPanel
			{
				Orientation = Orientation.Vertical
			};
			// The panel must be attached and every field assigned before UpdateContent runs,
			// because the constructor calls it directly.
			Child = content;
			UpdateContent();
		}

		/// <summary>
		/// Defers UpdateContent to a later dispatcher pass. Example: three calls in one handler
		/// queue a single callback, because the second and third calls find updateScheduled set and
		/// return. The flag is cleared before UpdateContent runs, so a request made during that
		/// update queues a fresh pass instead of being dropped.
		/// </summary>
		private void ScheduleUpdate()
		{
			if (updateScheduled)
			{
				return;
			}
			updateScheduled = true;
			Dispatcher.BeginInvoke(() =>
			{
				updateScheduled = false;
				UpdateContent();
			});
		}

		/// <summary>
		/// Swaps the filter and refreshes at once rather than going through ScheduleUpdate.
		/// </summary>
		public void UpdateFilter(IMeasuresFilterService filter)
		{
			this.filter = filter;
			UpdateContent();
		}

		/// <summary>
		/// Only direct children of type MeasureBlock are relabelled; OfType skips any other child.
		/// </summary>
		public void UpdateLanguage()
		{
			foreach (var b in content.GetChildren().OfType<MeasureBlock>())
			{
				b.UpdateLanguage();
			}
		}

		FrameworkElement IMeasurePlanMeasureEditor.Element => this;

		/// <summary>
		/// Creates a block for one measure from this editor's services plus the controller's
		/// immutable data manager, editor content and document handle. The argument order matches
		/// MeasureBlock's constructor, as in the factory's CreateBlock.
		/// </summary>
		private MeasureBlock bit(IMeasure item) => new(item,
			this.translator,
			controller.ImmutableDataManager,
			controller.EditorContent,
			imageBarFactory,
			menuManager,
			wpfMenuToControlBinderFactory,
			dataToContentLookupService,
			propertyMetadataResolver,
			settingsDataService,
			controller.DocumentHandle);

		/// <summary>
		/// Combo entry pairing a measure type with a key and display text; it never supplies an
		/// icon and is never disabled.
		/// </summary>
		private sealed record TypeComboItem(MeasureType Type, string Key, string Text) : IComboItem
		{
			BitmapSource IComboItem.Icon => null;
			bool IComboItem.IsDisabled => false;
		}

		/// <summary>
		/// One measure's editing panel: a grid holding the measure content, the responsibility and
		/// date fields and a notes and images column, followed by a one-pixel gray separator. Its
		/// only mutable view state is isEditingMeasure. UpdateUI recomputes every visual state from
		/// that flag and RiskMeasure.
		/// </summary>
		internal sealed class MeasureBlock : StackPanel, IDisposable, ITranslatableContent, IMeasureEditor
		{
			/// <summary>
			/// True from a click on btEdit until a commit or cancel. It decides whether the
			/// editable text box or the read-only text panel is shown.
			/// </summary>
			private bool isEditingMeasure;
			private readonly Grid spDecided;
			private readonly CeTextBlock tbMeasureType;
			private readonly Grid subgrid;
			private readonly CeToggleButton toggleDecided;
			private readonly CeTextBoxWithLabel tbDecidedMeasure;
			private readonly StackPanel tbStaticMeasureTextPanel;
			private readonly CeTextBlock tbStaticMeasureText;
			private readonly CeTextBlock tbStaticMeasureTextHeader;
			private readonly IUITranslator translator;
			private readonly SmallImageButton btEditCommit;
			private readonly SmallImageButton btEditCancel;
			private readonly SmallImageButton btEdit;
			private readonly MeasureTooltipControl btQuestionMark;
			private readonly Image typeImage;
			private readonly CeTextBoxWithLabelBound edImplementationResponsible;
			private readonly CeTextBoxWithLabelBound edImplementationDate;
			private readonly CeTextBoxWithLabelBound edVerifiationDate;
			private readonly CeTextBoxWithLabelBound edVerifiationResponsible;
			private readonly CeTextBoxWithLabelBound edNotes;
			private readonly IImageBar imageBar;

			public IMeasure RiskMeasure { get; }

			public MeasureBlock(IMeasure measure,
				IUITranslator translator,
				IImmutableDataManager immutableDataManager,
				IEditorContent editorContent,
				IImageBarFactory imageBarFactory,
				IWpfMenuManager menuManager,
				IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory,
				IWpfDataToContentLookupService dataToContentLookupService,
				IPropertyMetadataResolverManager propertyMetadataResolver,
				ISettingsDataService settingsDataService,
				DocumentHandle documentHandle)
			{
				var thickness4 = new Thickness(4);
				RiskMeasure = measure;
				this.translator = translator;
				HorizontalAlignment = HorizontalAlignment.Stretch;
				VerticalAlignment = VerticalAlignment.Top;
				var grid = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch };
				// Separator drawn under each block, with 6 units of space above and below it.
				var sectionHeader1Line = new Border { Background = Brushes.LightGray, Height = 1, HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new Thickness(0, 6, 0, 6) };
				this.Add(grid);
				this.Add(sectionHeader1Line);
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				// Column widths are proportional at 4 : 1.8 : 1.35 : 2.5. For example, at a width
				// of 965 units this gives 400, 180, 135 and 250.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.8, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.35, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.5, GridUnitType.Star) });

				var isDecidedMeasure = measure.IsVerified();

				// Each bound field takes its label from the property metadata resolver and binds
				// to the measure property named through nameof, so a property rename keeps the
				// label and the binding on the same member.
				edImplementationResponsible = new(propertyMetadataResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.Responsible)), translator, true, measure, nameof(IMeasure.Responsible))
				{
					Margin = thickness4,
					VerticalAlignment = VerticalAlignment.Top
				};

				edImplementationDate = new(propertyMetadataResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.DecidedDate)), translator, true, measure, nameof(IMeasure.DecidedDate))
				{
					Margin = thickness4,
					VerticalAlignment = VerticalAlignment.Top
				};

				edVerifiationDate = new(propertyMetadataResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.InspectionDate)), translator, true, measure, nameof(IMeasure.InspectionDate))
				{
					Margin = thickness4,
					VerticalAlignment = VerticalAlignment.Top
				};

				edVerifiationResponsible = new(propertyMetadataResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.Signature)), translator, true, measure, nameof(IMeasure.Signature))
				{
					Margin = thickness4,
					VerticalAlignment = VerticalAlignment.Top
				};

				edNotes = new(propertyMetadataResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.Notes)), translator, true, measure, nameof(IMeasure.Notes))
				{
					Margin = thickness4,
					VerticalAlignment = VerticalAlignment.Top
				};

				// The icon starts as the cached bitmap for the measure's type and decided state;
				// UpdateUI swaps it when either of these changes.
				typeImage = new Image
				{
					Source = GetOrCreateIcon(measure.Type, measure.IsDecided),
					Width = TYPE_BITMAP_SIZE,
					Height = TYPE_BITMAP_SIZE,
					Margin = new Thickness(5, 1, 5, 5),
				};

				// Two columns: the decided label in the stretching first column and the toggle in
				// the auto-sized second. UpdateUI relies on the label being child 0.
				spDecided = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new Thickness(4, 0, 4, 0) };
				spDecided.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				spDecided.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				spDecided.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				btEditCommit = new SmallImageButton(IconResources.GetIcon(IconEnum.Check), translator, TString.Empty, CeVisualElement.TitleButton) { VerticalAlignment = VerticalAlignment.Top };
				btEditCancel = new SmallImageButton(IconResources.GetIcon(IconEnum.Close), translator, TString.Empty, CeVisualElement.CancelButton) { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 12, 0, 0) };
				btEdit = new SmallImageButton(IconResources.GetIcon(IconEnum.Execute), translator, TString.Empty, CeVisualElement.TitleButton) { VerticalAlignment = VerticalAlignment.Top };

				// Entering edit mode loads the box with the same text the read-only panel shows,
				// since both use GetMeasureTextWithOriginalAsFallback.
				btEdit.Click += (s, e) =>
				{
					isEditingMeasure = true;
					this.tbDecidedMeasure.Text = measure.GetMeasureTextWithOriginalAsFallback();
					UpdateUI();
				};
				btEditCommit.Click += (s, e) =>
				{
					// On the first commit, the existing text is kept as OriginalMeasure before it
					// is overwritten, so the tooltip can restore it later. Example: text "A" with
					// no original, then a commit of "B", leaves original "A" and text "B". A later
					// commit of "C" leaves the original at "A" because it is no longer empty.
					if (measure.OriginalMeasure.IsNullOrEmpty() && !measure.MeasureText.IsNullOrEmpty())
					{
						measure.OriginalMeasure = measure.MeasureText;
					}
					measure.MeasureText = this.tbDecidedMeasure.Text;
					isEditingMeasure = false;
					UpdateUI();
				};
				// Leaves the measure untouched. The box's stale text does not matter, because the
				// next btEdit click reloads it.
				btEditCancel.Click += (s, e) =>
				{
					isEditingMeasure = false;
					UpdateUI();
				};

				subgrid = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch };
				subgrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				subgrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				subgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				subgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
				subgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				subgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				subgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				subgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				tbMeasureType = subgrid.AddElement(new CeTextBlock(CeVisualElement.MTypeLabel, measure.Type.GetName().Translate(translator)) { Margin = new Thickness(4) }, 1, 0, 1, 1);

				var imageWithButtonsAndCommitAndCancel = new StackPanel { Orientation = Orientation.Vertical };

				imageWithButtonsAndCommitAndCancel.Children.Add(typeImage);
				imageWithButtonsAndCommitAndCancel.Children.Add(btEdit);
				imageWithButtonsAndCommitAndCancel.Children.Add(btEditCommit);
				imageWithButtonsAndCommitAndCancel.Children.Add(btEditCancel);
				subgrid.AddElement(imageWithButtonsAndCommitAndCancel, 0, 0, 1, 4);

				subgrid.AddElement(spDecided, 2, 0, 3, 1);

				var measureTextHeaderAndQuestionMark = new StackPanel { Orientation = Orientation.Horizontal };
				// The tooltip control receives createMeasureTooltip as a method that builds its
				// popup content, not as an already built element.
				btQuestionMark = new MeasureTooltipControl(createMeasureTooltip)
				{
					Margin = new Thickness(6, -2, 6, -2)
				};
				tbStaticMeasureTextHeader = new CeTextBlock(CeVisualElement.MttlabelInfo, measure.GetMeasureTextHeaderCode().Translate(translator));

				measureTextHeaderAndQuestionMark.Children.Add(tbStaticMeasureTextHeader);
				measureTextHeaderAndQuestionMark.Children.Add(btQuestionMark);

				tbStaticMeasureTextPanel = new StackPanel { Orientation = Orientation.Vertical };
				tbStaticMeasureText = new CeTextBlock(CeVisualElement.MttextInfo, measure.GetMeasureTextWithOriginalAsFallback());

				tbStaticMeasureTextPanel.Children.Add(measureTextHeaderAndQuestionMark);
				tbStaticMeasureTextPanel.Children.Add(tbStaticMeasureText);

				tbDecidedMeasure = new CeTextBoxWithLabel(propertyMetadataResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.MeasureText)), translator, true)
				{
					Margin = new Thickness(4),
					VerticalAlignment = VerticalAlignment.Stretch
				};

				// The editable box and the read-only panel share one cell; UpdateUI makes one of
				// them visible and the other not, according to isEditingMeasure.
				subgrid.AddElement(tbDecidedMeasure, 1, 1, 2, 1);
				subgrid.AddElement(tbStaticMeasureTextPanel, 1, 1, 2, 1);

				var toggleStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton);

				// The toggle's callback writes IsDecided straight to the measure and then
				// re-renders. The initial checked state is passed to the controller and also set
				// through IsChecked.
				toggleDecided = new CeToggleButton(new CeToggleButtonController(TString.Empty, translator, ischecked =>
				{
					measure.IsDecided = ischecked;
					UpdateUI();
				}), toggleStyle, measure.IsDecided)
				{
					Margin = new Thickness(8, 4, 8, 4),
					VerticalAlignment = VerticalAlignment.Top,
					IsChecked = measure.IsDecided,
					HorizontalAlignment = HorizontalAlignment.Left
				};

				// Initial decided label. UpdateUI, called at the end of this constructor, replaces
				// it straight away with a freshly built one.
				TString decidedLabelText = measure.IsDecided ? "Beslutad¤".ToTranslatable() : "Ej beslutad¤".ToTranslatable();
				var lb = new CeTextBlock(CeVisualElement.MDecidedLabel, decidedLabelText.Translate(translator)) { Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right, TextAlignment = TextAlignment.Right };

				spDecided.AddElement(lb, 0, 0, 1, 1);
				spDecided.AddElement(toggleDecided, 1, 0, 1, 1);

				// The image bar edits the measure's own image collection and resolves persisted
				// images through an ImageService built over the editor content. It shows its drop
				// zone unless the showdropzone setting holds false; a missing setting counts as
				// true.
				imageBar = imageBarFactory.Create(new ImageBarController(true,
					measure.Images,
					immutableDataManager,
					new ImageService(editorContent.GetAllPersistedValues, immutableDataManager),
					110,
					false,
					Orientation.Horizontal,
					settingsDataService.GetObject<Boolean>("showdropzone").GetValueOrDefault(true)));

				var rightStackPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Top };

				rightStackPanel.Add(edNotes);
				rightStackPanel.Add(imageBar.Element);
				imageBar.Element.Margin = new Thickness(4);

				grid.AddElement(subgrid, 0, 0, 1, 3);
				grid.AddElement(edImplementationResponsible, 1, 0);
				grid.AddElement(edImplementationDate, 1, 1);
				grid.AddElement(edVerifiationResponsible, 2, 0);
				grid.AddElement(edVerifiationDate, 2, 1);
				grid.AddElement(rightStackPanel, 3, 0, 1, 5);

				// Measures that raise property changes keep the block in step with edits made
				// elsewhere. A measure without INotifyPropertyChanged only refreshes through this
				// block's own button and toggle handlers. Only the six listed properties trigger
				// UpdateUI; the bound fields handle the others themselves.
				if (measure is INotifyPropertyChanged hubEvents)
				{
					hubEvents.PropertyChanged += (s, e) =>
					{
						if (e.PropertyName == nameof(measure.Type)
							|| e.PropertyName == nameof(measure.IsDecided)
							|| e.PropertyName == nameof(measure.MeasureText)
							|| e.PropertyName == nameof(measure.OriginalMeasure))
						{
							UpdateUI();
						}
						else if (e.PropertyName == nameof(measure.Signature) || e.PropertyName == nameof(measure.DecidedDate))
						{
							UpdateUI();
						}
					};
				}
				// Must run last, because UpdateUI touches every control created above.
				UpdateUI();
			}

			/// <summary>
			/// Shared by all blocks, so each pair of type and decided state is rendered once.
			/// IconKey is a record, so equal pairs compare equal and find the same entry.
			/// </summary>
			private static Dictionary<IconKey, BitmapSource> iconCache = new();

			private record IconKey(MeasureType MeasureType, bool IsDecided);

			/// <summary>
			/// Builds the popup that shows the originally proposed text. Its button writes that
			/// text back as MeasureText, closes the popup and re-renders. UpdateUI shows the
			/// question mark that opens this popup only when GetMeasureTextChanged is true.
			/// </summary>
			private FrameworkElement createMeasureTooltip()
			{
				var header = new TextBlock { Text = "Åtgärdsförslag¤".ToTranslatable().Translate(translator), Margin = new Thickness(4), FontSize = 10, FontStyle = FontStyles.Italic };
				var restoreButton = new CeButton("Återställ¤restore originally proposed measure text".ToTranslatable(), translator, (c, x) =>
					{
						RiskMeasure.MeasureText = RiskMeasure.OriginalMeasure!;
						this.btQuestionMark.ClosePopup();
						UpdateUI();
					}, false)
				{ Margin = new Thickness(10, 0, 0, 0), VerticalAlignment = VerticalAlignment.Bottom };
				var text = new TextBlock { Text = RiskMeasure.OriginalMeasure ?? "", Margin = new Thickness(4), MaxWidth = 700, MaxHeight = 500, TextWrapping = TextWrapping.Wrap, TextTrimming = TextTrimming.CharacterEllipsis };
				var panelHLine = new StackPanel { Orientation = Orientation.Horizontal };
				panelHLine.Add(text);
				panelHLine.Add(restoreButton);
				var panel = new StackPanel { Orientation = Orientation.Vertical };

				panel.Add(header);
				panel.Add(panelHLine);

				return panel;
			}

			/// <summary>
			/// Decided measures get a green icon and undecided ones a gray icon, rendered at
			/// TYPE_BITMAP_SIZE. Example: the first request for a decided Marking measure misses
			/// the cache and stores a green bitmap; every later request for that pair returns the
			/// same object.
			/// </summary>
			private static BitmapSource GetOrCreateIcon(MeasureType measureType, bool isDecided)
			{
				var key = new IconKey(measureType, isDecided);
				if (iconCache.ContainsKey(key))
				{
					return iconCache[key];
				}
				Color color = isDecided ? Colors.Green : Colors.Gray;

				BitmapSource bitmapSource =
					GetIconForMeasureType(measureType).GetBitmap(TYPE_BITMAP_SIZE, color);

				iconCache[key] = bitmapSource;
				return bitmapSource;
			}

			/// <summary>
			/// Recomputes every visual state from the measure and isEditingMeasure, so any handler
			/// that changes either one just calls this afterwards.
			/// </summary>
			private void UpdateUI()
			{
				var measure = this.RiskMeasure;
				// Verified measures give the verification responsible field a different label
				// element.
				var c = measure.IsVerified() ? CeVisualElement.MvlabelInfo : CeVisualElement.MilabelInfo;
				edVerifiationResponsible.SetLabelElement(c);
				toggleDecided.IsChecked = measure.IsDecided;
				var header = measure.GetMeasureTextHeaderCode().Translate(translator);
				// An empty translated header collapses, so it takes no space above the measure
				// text.
				tbStaticMeasureTextHeader.Visibility = string.IsNullOrEmpty(header) ? Visibility.Collapsed : Visibility.Visible;
				tbStaticMeasureTextHeader.Text = header;
				btQuestionMark.SetVisibility(measure.GetMeasureTextChanged());

				TString decidedLabelText = measure.IsDecided ? "Beslutad¤".ToTranslatable() : "Ej beslutad¤".ToTranslatable();
				var lb = new CeTextBlock(CeVisualElement.MDecidedLabel, decidedLabelText.Translate(translator)) { Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
				// Replaces the decided label instead of changing its text. Index 0 is the label
				// added first in the constructor; the toggle at index 1 stays in place.
				spDecided.Children.RemoveAt(0);
				spDecided.Children.Insert(0, lb);

				tbMeasureType.Text = measure.Type.GetName().Translate(translator);
				typeImage.Source = GetOrCreateIcon(measure.Type, measure.IsDecided);

				tbDecidedMeasure.SetVisibility(isEditingMeasure);
				tbStaticMeasureTextPanel.SetVisibility(!isEditingMeasure);
				tbStaticMeasureText.Text = measure.GetMeasureTextWithOriginalAsFallback();
				btEdit.SetVisibility(!isEditingMeasure);
				btEditCommit.SetVisibility(isEditingMeasure);
				btEditCancel.SetVisibility(isEditingMeasure);

				// The four responsibility and date fields show only for decided measures that are
				// not comments; for example, a decided Comment gives false. Hidden rather than
				// Collapsed keeps their grid space, so the layout does not shift when the toggle
				// changes. The notes field is not in this list and stays visible.
				var b = measure.IsDecided && !(measure.Type == MeasureType.Comment);

				foreach (var e in new[] { edImplementationResponsible, edImplementationDate, edVerifiationDate, edVerifiationResponsible })
				{
					e.Visibility = b ? Visibility.Visible : Visibility.Hidden;
				}

				//Beslutad-toggle ska inte visas i mätningen för allmängiltig händelse
				spDecided.SetVisibility(measure.Type != MeasureType.Comment);
			}

			/// <summary>
			/// Relabels the bound fields and the edit box, then re-renders so the header, type name
			/// and decided label follow the new language.
			/// </summary>
			public void UpdateLanguage()
			{
				edImplementationResponsible.UpdateLanguage();
				edImplementationDate.UpdateLanguage();
				edVerifiationDate.UpdateLanguage();
				edVerifiationResponsible.UpdateLanguage();
				edNotes.UpdateLanguage();
				var header = RiskMeasure.GetMeasureTextHeaderCode().Translate(translator);
				tbStaticMeasureTextHeader.Visibility = string.IsNullOrEmpty(header) ? Visibility.Collapsed : Visibility.Visible;
				tbStaticMeasureTextHeader.Text = header;
				tbDecidedMeasure.UpdateLanguage();
				UpdateUI();
			}

			/// <summary>
			/// Disposes only the image bar.
			/// </summary>
			public void Dispose()
			{
				this.imageBar.Dispose();
			}

			/// <summary>
			/// One size for both the Image element and the bitmap rendered into it.
			/// </summary>
			const int TYPE_BITMAP_SIZE = 28;

			/// <summary>
			/// Maps each of the six known measure types to its icon. Any other value throws, and
			/// the exception comes out of GetOrCreateIcon, and so out of the constructor or
			/// UpdateUI.
			/// </summary>
			private static IIcon GetIconForMeasureType(MeasureType type) =>
				type switch
				{
					MeasureType.Unspecified => IconResources.GetIcon(IconEnum.MeasureTypeUnspecified),
					MeasureType.Comment => IconResources.GetIcon(IconEnum.MeasureTypeComment),
					MeasureType.ConstructionSafeguard => IconResources.GetIcon(IconEnum.MeasureTypeConstructionSafeguard),
					MeasureType.Documentation => IconResources.GetIcon(IconEnum.MeasureTypeDocumentation),
					MeasureType.Marking => IconResources.GetIcon(IconEnum.MeasureTypeMarking),
					MeasureType.Other => IconResources.GetIcon(IconEnum.MeasureTypeOther),
					_ => throw new Exception("Unknown measure type:" + type.ToString()),
				};

			/// <summary>
			/// Exposes the block's image bar to callers.
			/// </summary>
			public IImageBar ImageBar => imageBar;
			FrameworkElement IMeasureEditor.Element => this;
		}
	}
}
