/*
 * Builds the risk source block's WPF content from its controller. A two-column grid holds the four
 * bound text boxes together with the before and after assessment buttons and the delete and copy
 * buttons, followed by the image bar and the measure editor. Deleting works on the controller's
 * parent collection and copying works on the clipboard, while the text boxes are collected in
 * lockableControls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization.Tools;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Clipboarding;
using Seldavio.UI.Wpf.Clipboarding.CopyData;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging.ImageBar;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.UserFunctions;

namespace Seldavio.Risks.Editor
{
    public sealed partial class RiskSourceEditorFactory
    {
        /// <summary>
        /// The risk source editor: its texts (source, zone, cause, consequence), its images, the risk estimation before and after
        /// the measures, and the measures; the first menu button removes the risk source, the second copies it (the risk item pastes it).
        /// </summary>
        private sealed partial class RiskSourceBlock
        {
            public RiskSourceBlock(
                IRiskSourceEditorController controller,
                IUITranslator translator,
                IWpfDataToContentLookupService dataLookupService,
                IImageBarFactory imageBarFactory,
                IRiskMeasureEditorFactory riskMeasureEditorFactory,
                IWpfMenuManager wpfMenuManager,
                IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory,
                IRiskAssessmentButtonFactory riskAssessmentButtonFactory,
                IWpfContextMenuService<ContextMenuTextElement> wpfContextMenuService,
                ILegacyWpfContextMenuTextItemService legacyWpfContextMenuTextItemService,
                IQuestionResolverManager questionResolver,
                ISettingsDataService settingsDataService)
            {
                this.translator = translator;
                this.RiskSource = controller.RiskSource;
                // The constructor adds only the four text boxes to this list; the buttons, image
                // bar and measure editor are not added.
                this.lockableControls = new List<FrameworkElement>();

                var grid = new Grid();
                // The star column takes the remaining width for the texts, and the auto column is
                // only as wide as the buttons need.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                var texts = grid.AddElement(new StackPanel(), 0, 0);
                // The property names come from nameof, so renaming an IRiskSource property changes
                // the bound names along with it.
                foreach (var (label, property) in new[] { ("Riskkälla¤", nameof(IRiskSource.Source)), ("Riskzon¤", nameof(IRiskSource.Zone)),
                    ("Orsak¤", nameof(IRiskSource.Cause)), ("Skada¤", nameof(IRiskSource.Consequence)) })
                {
                    var textBox = new CeTextBoxWithLabelBound(label.ToTranslatable(), translator, true, this.RiskSource, property);
                    texts.Children.Add(textBox);
                    this.lockableControls.Add(textBox);
                }

                var buttons = grid.AddElement(new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Top }, 1, 0);
                // Both assessment buttons work on the same risk source and differ only in
                // AssessmentTypeEnum.Before or After.
                buttons.Children.Add(riskAssessmentButtonFactory.Create(new RiskAssessmentButtonController(AssessmentTypeEnum.Before, this.RiskSource)).Element);
                buttons.Children.Add(riskAssessmentButtonFactory.Create(new RiskAssessmentButtonController(AssessmentTypeEnum.After, this.RiskSource)).Element);
                this.overflow = new SmallImageButton(IconResources.GetIcon(IconEnum.Trashcan), translator, "Ta bort riskkälla¤".ToTranslatable());
                this.overflow.Click += (s, e) =>
                {
                    // The risk source is removed from the parent collection only on yes; cancel
                    // leaves it in place.
                    if (DefaultOptionQuestionResolver.AskYesOrCancel("Vill du ta bort riskkällan?¤".ToTranslatable(), translator))
                    {
                        controller.ParentCollection.Remove(this.RiskSource);
                    }
                };
                this.overflow2 = new SmallImageButton(IconResources.GetIcon(IconEnum.Attachment), translator, "Kopiera riskkälla¤".ToTranslatable());
                // Serialization runs at click time, so the clipboard gets the risk source as it is
                // then; the full type name labels both the data and the clipboard entry.
                this.overflow2.Click += (s, e) => ObjectClipboardHelper.SetObject(
                    new CopyPasteData(typeof(IRiskSource).FullName, SeldavioServices.Get<ICopyPasteSerializerManager>().Serialize(controller.ImmutableDataManager, typeof(IRiskSource), this.RiskSource)),
                    typeof(IRiskSource).FullName);
                buttons.Children.Add(this.overflow);
                buttons.Children.Add(this.overflow2);

                // Lazy population is taken from the controller, and the drop zone is always shown.
                this.imageBar = imageBarFactory.Create(new ImageBarController(controller.AllowLazyPopulation, this.RiskSource.Images,
                    controller.ImmutableDataManager, controller.EditorContent.ImageService, ShowDropZone: true));
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.AddElement(this.imageBar.Element, 0, 1, 2);
                // The measure editor shows this risk source's Measures in the default view and
                // shares the controller's document handle, data manager, view measure type and
                // editor content.
                grid.AddElement(riskMeasureEditorFactory.Create(new RiskMeasureEditorController(MeasureViewType.Default, this.RiskSource.Measures,
                    controller.DocumentHandle, controller.ImmutableDataManager, controller.RiskViewMeasureType, controller.EditorContent)).Element, 0, 2, 2);
                this.Child = grid;
            }
        }
    }
}
