/*
 * Code-behind for a WPF form that records a lifting equipment test report. It localizes the
 * labels, sets up three image containers for dropping and pasting, and lets yes/no radio buttons
 * be cleared. The constructor applies the drop zone setting and hooks the data-context and unload
 * events, and Reload applies that setting again later. After the data context changes, the form's
 * descendants are registered against the resolved editor content's handle. The static
 * ShowedLiftingEquipmentTestReport decides from document flags and selected risk item types
 * whether the report applies, and NegateConverter inverts nullable booleans in bindings.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.Globalization.Tools;

using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;
using DefaultRiskItemTypes = Seldavio.Document.Model.Schema.DefaultRiskItemTypes;
using EU2023SchemaProvider = Seldavio.Document.Model.EU2023.EU2023SchemaProvider;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Clipboarding;

namespace Seldavio {
    public partial class LiftingEquipmentTestReportControl : UserControl {
        /// <summary>
        /// Kept so Reload can read the drop zone setting again after construction.
        /// </summary>
        private ISettingsDataService settingsDataService;

        public LiftingEquipmentTestReportControl() {
            InitializeComponent();

            // Labels are localized only at run time; in the designer they keep their markup text.
            if (!DesignerProperties.GetIsInDesignMode(this)) {
                UpdateLanguage();
            }
            settingsDataService = SeldavioServices.Get<ISettingsDataService>();
            // A missing "showdropzone" value counts as true, and the other two containers copy the
            // result so all three stay in step.
            imgTestEquipment.HideDropzone = settingsDataService.GetObject<bool>("showdropzone").GetValueOrDefault(true);
            // The container's parent element is also made a drop target, which widens the area
            // that accepts drops.
            imgTestEquipment.AddDropTarget(imgTestEquipment.Parent as FrameworkElement);
            imgTestObject.HideDropzone = imgTestEquipment.HideDropzone;
            imgTestObject.AddDropTarget(imgTestObject.Parent as FrameworkElement);
            imgOtherNotes.HideDropzone = imgTestEquipment.HideDropzone;
            imgOtherNotes.AddDropTarget(imgOtherNotes.Parent as FrameworkElement);

            // Registration runs 50 ms after the data context changes, and only when editor content
            // can be resolved. It ties that content's handle to every element under
            // mainStackPanel.
            DataContextChanged += (s, e) => this.DoWithAsyncDelay(50, () => {
                if (this.TryResolveEditorContent(out var editorContent)) {
                    SeldavioServices.Get<IWpfDataToContentLookupService>().Register(new DataIdHandlingContentForFrameworkElements(
                        editorContent.Handle,
                        mainStackPanel.GetAllDescendants()
                        ));
                }
            });
            this.Unloaded += Control_Unloaded;
        }

        public void Reload() {
            // Reads the setting again with the same true default as the constructor, then reloads
            // each image container.
            imgTestEquipment.HideDropzone = settingsDataService.GetObject<bool>("showdropzone").GetValueOrDefault(true);
            imgTestObject.HideDropzone = imgTestEquipment.HideDropzone;
            imgOtherNotes.HideDropzone = imgTestEquipment.HideDropzone;

            imgTestEquipment.Reload();
            imgTestObject.Reload();
            imgOtherNotes.Reload();
        }

        void Control_Unloaded(object sender, RoutedEventArgs e) {


            // Clearing these four IsChecked bindings stops the radio buttons from writing back to
            // the data context once the control is unloaded.
            BindingOperations.ClearBinding(DefectsDetectableAfterTestYes, RadioButton.IsCheckedProperty);
            BindingOperations.ClearBinding(DefectsDetectableAfterTestNo, RadioButton.IsCheckedProperty);
            BindingOperations.ClearBinding(DefectsDetectableBeforeTestNo, RadioButton.IsCheckedProperty);
            BindingOperations.ClearBinding(DefectsDetectableBeforeTestYes, RadioButton.IsCheckedProperty);
        }

        /// <summary>
        /// True only when all four conditions hold: the report is requested, the machinery
        /// directive applies, its option is defined, and either the default MD4 risk item type or
        /// the EU2023 type with id "4" is selected. For example, a selected EU2023 type "4" with
        /// MachineryDirectiveOption Undefined still gives false.
        /// </summary>
        public static bool ShowedLiftingEquipmentTestReport(ISeldavioDocument seldavioDocument, SelectedRiskItemTypeHandler selectedRiskItemTypeHandler) {
            return seldavioDocument.GenerateLiftingEquipmentTestReport &&
                   seldavioDocument.MachineryDirective &&
                   seldavioDocument.MachineryDirectiveOption != MachineryDirectiveType.Undefined &&
                   (selectedRiskItemTypeHandler.Contains(DefaultRiskItemTypes.MD4) || selectedRiskItemTypeHandler.Contains(EU2023SchemaProvider.GetRiskItemTypeId("4")));
        }

        public void UpdateLanguage() {
            var translator = SeldavioServices.Get<IUITranslator>();
            // Each key ends in ¤ and goes to the translator unchanged, while colons are appended
            // after translation so they are not part of the keys.
            lbTitle.Text = translator.Translate("Provningsprotokoll för lyftutrustning¤");
            lbMachineType.Text = translator.Translate("Maskintyp¤");
            lbMachineNo.Text = translator.Translate("Maskinnr¤");
            lbTestEquipment.Text = translator.Translate("Testutrustning¤");
            lbTestObject.Text = translator.Translate("Testobjekt: (Typ, nr., material, användnings- område)¤");
            lbMaximumLoad.Text = translator.Translate("Maxlast¤") + ":";
            lbTestFactor.Text = translator.Translate("Testfaktor¤") + ":";
            lbTestWeight.Text = translator.Translate("Använd provningsvikt¤") + ":";
            lbOcularInspectionBeforeTest.Text = translator.Translate("Okulärbesiktning före test¤") + ":";
            lbDeformationsBeforeTest.Text = translator.Translate("Kan sprickor, deformeringar eller andra defekter upptäckas?¤");
            lbYes1.Text = translator.Translate("Ja¤");
            lbNo1.Text = translator.Translate("Nej¤");
            lbOcularInspectionAfterTest.Text = translator.Translate("Okulärbesiktning efter test¤") + ":";
            lbDeformationsAfterTest.Text = translator.Translate("Kan sprickor, deformeringar eller andra defekter upptäckas?¤");
            lbYes2.Text = translator.Translate("Ja¤");
            lbNo2.Text = translator.Translate("Nej¤");
            lbOtherNotes.Text = translator.Translate("Övriga noteringar¤") + ":";
            lbResponsibleTestCompany.Text = translator.Translate("Testföretag¤företag som utför testet") + ":";
            // Unlike its neighbours, this text block gets no trailing colon.
            tbResponsibleForTest.Text = translator.Translate("Ansvarig för test¤");
            lbDatePlace.Text = translator.Translate("Ort/Datum¤") + ":";
            lbSignature.Text = translator.Translate("Underskrift¤") + ":";
            lbName.Text = translator.Translate("Namnförtydligande¤") + ":";
        }

        void OnRadioButtonClick(object sender, RoutedEventArgs e) {
            // Only a click with exactly Control held clears the answer. Ctrl+Shift, for example,
            // does not match and the click behaves normally.
            if (Keyboard.Modifiers == ModifierKeys.Control) {
                if (sender is RadioButton rb) {
                    // Setting IsChecked to null leaves this button neither checked nor unchecked.
                    rb.IsChecked = null;

                    var be = rb.GetBindingExpression(RadioButton.IsCheckedProperty);
                    if (rb.TryGetDataContext(out ILiftingEquipmentTestReport report)) {
                        // The binding's property path names the answer, so the report removes that
                        // answer instead of storing false.
                        report.UnsetAnswer(be.ParentBinding.Path.Path);
                    }
                    // Marking the click handled stops further handling of this click after the
                    // clear.
                    e.Handled = true;
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {

            // Handlers are attached at load time to every RadioButton found in the visual tree, so
            // Ctrl+click clearing covers all of them.
            foreach (var radioButton in this.FindVisualChildren<RadioButton>()) {
                radioButton.Click += OnRadioButtonClick;
            }
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            IDataObject dataObject = Clipboard.GetDataObject();

            FixLater.Question("Why is CanExecute set twice?");
            e.CanExecute = ClipboardImageHelper.ClipboardContainsImages() || dataObject.GetDataPresent(DataFormats.Text, true);
            e.CanExecute = true;
        }

        private void PasteExecuted(object sender, ExecutedRoutedEventArgs e) {
            // Handled starts as true so the default paste is suppressed, and only the text branch
            // sets it back.
            e.Handled = true;

            if (ClipboardImageHelper.ClipboardContainsImages()) {
                ImageContainerControl imgControl = null;

                // Each text box maps to its own image container. A sender not listed here leaves
                // imgControl null, so no image is pasted.
                if (sender == tbTestEquipment) {
                    imgControl = imgTestEquipment;
                }
                else if (sender == tbTestObject) {
                    imgControl = imgTestObject;
                }
                else if (sender == tbOtherNotes) {
                    imgControl = imgOtherNotes;
                }

                imgControl?.PasteImage();
            }
            else {
                IDataObject dataObject = Clipboard.GetDataObject();

                // Text is pasted only when the sender is a TextBox and the clipboard offers
                // non-empty text.
                if (e != null && sender is TextBox textBox && dataObject.GetDataPresent(DataFormats.Text, true)) {
                    var text = dataObject.GetData(DataFormats.Text) as string;

                    if (text != null && !String.IsNullOrEmpty(text)) {
                        e.Handled = false;
                        textBox.Paste();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inverts a nullable boolean in both directions, so true becomes false and false becomes true.
    /// </summary>
    public class NegateConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A null source yields UnsetValue, so the target falls back to its default instead of
            // receiving a value.
            if (value == null) { return DependencyProperty.UnsetValue; }
            return !(bool?)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // A null target value is passed back as null, so an unanswered state stays unanswered.
            if (value == null) { return null; }
            return !(bool?)value;
        }
    }
}
