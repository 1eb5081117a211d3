/*
 * Builds the risk assessment options panel in code as WPF grids and keeps it in step with the open
 * document in both directions. The panel holds a machinery directive checkbox with its option
 * combo and optional risk item type checkboxes. It also holds a work equipment section with a type
 * combo, radio buttons for legal frameworks and, for each framework, a set of risk item type
 * checkboxes. The outer control creates the nested WorkEquipmentSection once, when its data
 * context first resolves to editor content. UI events write straight to document properties or to
 * the SelectedRiskItemTypeHandler, while document PropertyChanged events for a fixed set of
 * properties call UpdateFields to push values back into the controls. UpdateLanguage rebuilds both
 * combos and re-translates every label, and SetColors passes a ColorPair down to the section and
 * its handler objects.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Globalization.Text;
using Seldavio.Licensing;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Seldavio
{
    public partial class RiskAssessmentOptionsControl : UserControl
    {
        /// <summary>
        /// Null until the data context first yields editor content; UpdateLanguage and SetColors
        /// use the null-conditional operator, so both do nothing before then.
        /// </summary>
        private WorkEquipmentSection workEquipmentSection;
        private readonly ILicenseSettingsService licenseSettingsService;
        /// <summary>
        /// Root layout with two auto-height rows; the section is placed in row 1 and row 0 is left
        /// empty.
        /// </summary>
        private readonly Grid grid;

        public RiskAssessmentOptionsControl()
        {
            InitializeComponent();
            licenseSettingsService = SeldavioServices.Get<ILicenseSettingsService>();
            grid = new Grid
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                }
            };
            // Assigning Content replaces any content the markup set with this code-built grid.
            Content = grid;
            // NaN is WPF's automatic width, so the control sizes itself instead of keeping a fixed
            // width.
            Width = double.NaN;
            // The section needs editor content, which can only be resolved once a data context
            // arrives, so its construction waits for this event.
            DataContextChanged += RiskAssessmentOptionsControl_DataContextChanged;
        }

        public void UpdateLanguage()
        {
            // Does nothing while the section has not been created yet.
            workEquipmentSection?.UpdateLanguage();
        }

        private void RiskAssessmentOptionsControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The null check makes creation one-shot: later data context changes, even to
            // different editor content, keep the first section and its document subscription.
            if (workEquipmentSection == null && this.TryResolveEditorContent(out var editorContent))
            {
                // The AddElement calls in this file pass column, then row, then an optional span,
                // so the section lands in column 0, row 1.
                workEquipmentSection = grid.AddElement(new WorkEquipmentSection(editorContent, licenseSettingsService), 0, 1);
            }
        }

        internal void SetColors(ColorPair colors)
        {
            // The root grid is coloured even before the section exists; the section receives the
            // pair only once it has been created.
            grid.Background = colors.Background.ToBrush();
            workEquipmentSection?.SetColors(colors);
        }

        /// <summary>
        /// Owns all machinery directive and work equipment widgets for one document. Its
        /// constructor builds them once, UpdateFields handles syncing from the document to the UI,
        /// and UpdateLanguage handles text.
        /// </summary>
        private sealed class WorkEquipmentSection : ContentControl
        {
            /// <summary>
            /// Both combos are recreated on every UpdateLanguage call, so these fields are
            /// reassigned each time and must not be held on to elsewhere.
            /// </summary>
            private CeComboBox cmbType;
            private CeComboBox cmbDirective;

            /// <summary>
            /// For each framework, the three risk item type checkboxes shown while that framework
            /// is selected; only frameworks present in visibleTypes get an entry.
            /// </summary>
            private readonly Dictionary<UseOfWorkEquipmentLegalFrameworkType, IReadOnlyList<WorkEquipmentCheckboxHandler>> checkboxesByType = new();
            /// <summary>
            /// One radio button for each visible framework among AFS2023, AFS and Directive;
            /// insertion order also decides each button's row in the radio column.
            /// </summary>
            private readonly Dictionary<UseOfWorkEquipmentLegalFrameworkType, RadioButton> radiobuttonByType = new();
            private readonly CheckBox chkUseOfWorkEquipment;
            private readonly CheckBox chkDirective;
            private readonly Grid grid;
            private readonly IEditorContent editorContent;
            private readonly ILicenseSettingsService licenseSettingsService;
            private readonly ISeldavioDocument document;
            /// <summary>
            /// Frameworks offered in the UI: the helper's list plus the document's current
            /// framework, plus AFS when the document already selects one of its risk item types.
            /// </summary>
            private readonly ISet<UseOfWorkEquipmentLegalFrameworkType> visibleTypes;
            /// <summary>
            /// Framework written to the document when work equipment use is switched on while the
            /// framework is still Undefined.
            /// </summary>
            private readonly UseOfWorkEquipmentLegalFrameworkType defaultType;
            private readonly SelectedRiskItemTypeHandler selectedRiskItemTypeHandler;
            private readonly IReadOnlyDictionary<UseOfWorkEquipmentLegalFrameworkType, TString> optionNames;
            private readonly IUITranslator translator;
            private readonly DirectiveUILanguagePack languagePack;
            /// <summary>
            /// One handler for each optional risk item type from the language pack, shown under the
            /// directive combo.
            /// </summary>
            private readonly List<OptionalTypeCheckboxHandler> optionalTypes = new();
            /// <summary>
            /// Holder whose Content is replaced with a fresh directive combo on each UpdateLanguage
            /// call.
            /// </summary>
            private readonly ContentControl directiveComboParent;
            private readonly TextBlock otherOptions;

            public WorkEquipmentSection(IEditorContent editorContent, ILicenseSettingsService licenseSettingsService)
            {
                // The helper supplies the frameworks to offer and the default that UpdateFields
                // uses later.
                UseOfWorkEquipmentHelper.Options(out var visibleTypesArray, out defaultType);
                this.editorContent = editorContent;
                this.licenseSettingsService = licenseSettingsService;
                document = editorContent.Document;
                this.translator = SeldavioServices.Get<IUITranslator>();
                var directiveManager = SeldavioServices.Get<IDirectiveUILanguagePackManager>();
                // The pack is chosen by the document's risk items schema. It supplies the
                // directive checkbox text and tooltip, the combo options and the optional risk
                // item types.
                languagePack = directiveManager.GetLanguagePack(document.RiskItemsSchema);
                // Radio button labels are kept as translatable values and only translated in
                // UpdateLanguage, so a language switch relabels them.
                optionNames = new Dictionary<UseOfWorkEquipmentLegalFrameworkType, TString>
                {
                    { UseOfWorkEquipmentLegalFrameworkType.AFS2023, "AFS 2023:11".ToTranslatable() },
                    { UseOfWorkEquipmentLegalFrameworkType.AFS, TString.Join(" ", ["AFS 2006:4".ToTranslatable(), "(upphävd 2025-01-01)¤".ToTranslatable()]) },
                    { UseOfWorkEquipmentLegalFrameworkType.Directive, TString.Join(", ", ["2009/104/EG¤".ToTranslatable(), "EU-direktiv i original¤".ToTranslatable()]) }
                };
                // Appending the document's current framework ensures it is offered even when the
                // helper leaves it out; the set drops the duplicate when the helper includes it.
                // If the value is Undefined it stays in the set, but no radio button is created
                // for it below.
                visibleTypes = visibleTypesArray.Append(editorContent.Document.UseOfWorkEquipmentLegalFramework).ToHashSet();
                selectedRiskItemTypeHandler = SelectedRiskItemTypeHandler.Get(document);

                // Keeps the AFS framework reachable for a document that still has any of its three
                // risk item types selected, even when the helper does not list AFS.
                if (!visibleTypes.Contains(UseOfWorkEquipmentLegalFrameworkType.AFS))
                {
                    if (selectedRiskItemTypeHandler.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_IA) || selectedRiskItemTypeHandler.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_A) || selectedRiskItemTypeHandler.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_B))
                    {
                        visibleTypes.Add(UseOfWorkEquipmentLegalFrameworkType.AFS);
                    }
                }

                // Four auto rows over two proportional columns (115:247): directive controls, a
                // separator, the work equipment checkbox with its type combo, and then the radio
                // buttons beside their risk item type checkboxes.
                grid = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Margin = new Thickness(0, 10, 0, 14),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(115, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(247, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    }
                };
                Content = grid;

                // Placed in column 0, row 0, and holds only the directive checkbox.
                var firstRow = grid.AddElement(new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                }, 0, 0);
                // Starts with empty content; UpdateLanguage sets the translated label and tooltip.
                chkDirective = firstRow.Add(new CheckBox
                {
                    Content = string.Empty,
                    Margin = new Thickness(13, 8, 10, 16)
                });
                // These handlers write straight to the document; any PropertyChanged the document
                // raises for MachineryDirective is caught by the subscription at the end of the
                // constructor.
                chkDirective.Checked += (s, e) => document.MachineryDirective = true;
                chkDirective.Unchecked += (s, e) => document.MachineryDirective = false;

                // Placed in column 1, row 0, it stacks the directive option combo, a caption and
                // then the optional risk item type checkboxes, in that order.
                var secondRow = grid.AddElement(new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                }, 1, 0);
                // Only a holder at this point; the combo itself is created in UpdateLanguage.
                directiveComboParent = secondRow.Add(new ContentControl());

                otherOptions = secondRow.Add(new TextBlock
                {
                    FontStyle = FontStyles.Italic,
                    Margin = new Thickness(10, 4, 4, 4)
                });
                // Each optional type gets its own handler; UpdateFields ties their enabled state
                // to MachineryDirective.
                foreach (var type in languagePack.OptionalRiskItemTypes)
                {
                    var optionHandler = new OptionalTypeCheckboxHandler(type.Name, type.Id, selectedRiskItemTypeHandler, translator);
                    secondRow.Add(optionHandler.CheckBox);
                    optionalTypes.Add(optionHandler);
                }

                // Thin separator line in row 1 that spans both columns.
                grid.AddElement(new Rectangle
                {
                    Height = 1,
                    Opacity = 0.3,
                    Stroke = Brushes.Black,
                    Margin = new Thickness(13, 10, 13, 6)
                }, 0, 1, 2);

                // Column 0, row 2; UpdateLanguage puts the work equipment type combo beside it in
                // column 1.
                chkUseOfWorkEquipment = grid.AddElement(new CheckBox
                {
                    Content = string.Empty,
                    Margin = new Thickness(13, 8, 10, 16)
                }, 0, 2);
                chkUseOfWorkEquipment.Checked += (s, e) => document.UseOfWorkEquipment = true;
                chkUseOfWorkEquipment.Unchecked += (s, e) => document.UseOfWorkEquipment = false;

                // Column 1, row 3: a 2:5 grid in which each risk item type gets its checkbox on
                // the left and help text on the right, one row per handler.
                var fourthRow = grid.AddElement(new Grid
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                        }
                }, 1, 3);

                // Column 0, row 3: the radio buttons, one per row.
                var firstCol = grid.AddElement(new Grid
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        }
                }, 0, 3);
                // One auto row for each entry in visibleTypes; an entry without a radio button
                // leaves an empty auto row, which has zero height.
                foreach (var visibleType in visibleTypes)
                {
                    firstCol.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                }

                // Passed by reference to every handler constructor below, so the checkbox sets of
                // all visible frameworks take consecutive rows of fourthRow. Each handler
                // increments it before placing itself, so row 0 stays empty. With all three
                // frameworks, AFS2023 takes rows 1-3, AFS rows 4-6 and Directive rows 7-9, and
                // UpdateFields shows only one set at a time.
                var rowIndex = 0;
                chkUseOfWorkEquipment.IsEnabled = true;
                if (visibleTypes.Contains(UseOfWorkEquipmentLegalFrameworkType.AFS2023))
                {
                    // The row is the number of radio buttons already added, so the buttons fill
                    // rows 0, 1 and 2 without gaps whichever frameworks are present.
                    radiobuttonByType[UseOfWorkEquipmentLegalFrameworkType.AFS2023] = firstCol.AddElement(new RadioButton(), 0, radiobuttonByType.Count);
                    // In every set, the second entry (the technical requirements annex) is enabled
                    // only while the machinery directive is off; the other two are always enabled.
                    checkboxesByType[UseOfWorkEquipmentLegalFrameworkType.AFS2023] = new[]
                    {
                        new WorkEquipmentCheckboxHandler("§ 1-19¤".ToTranslatable(), "Arbetsgivarens skyldigheter¤".ToTranslatable(), () => true, DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator),
                        new WorkEquipmentCheckboxHandler("Bilaga 1¤".ToTranslatable(), "Tekniska krav (minimikrav)¤".ToTranslatable(), () => !document.MachineryDirective, DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A1, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator),
                        new WorkEquipmentCheckboxHandler("Bilaga 2¤".ToTranslatable(), "Organisatoriska krav¤".ToTranslatable(), () => true, DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A2, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator)
                    };
                }

                if (visibleTypes.Contains(UseOfWorkEquipmentLegalFrameworkType.AFS))
                {
                    radiobuttonByType[UseOfWorkEquipmentLegalFrameworkType.AFS] = firstCol.AddElement(new RadioButton(), 0, radiobuttonByType.Count);
                    checkboxesByType[UseOfWorkEquipmentLegalFrameworkType.AFS] = new[]
                    {
                        new WorkEquipmentCheckboxHandler("§ 1-21¤".ToTranslatable(), "Arbetsgivarens skyldigheter¤".ToTranslatable(), () => true, DefaultRiskItemTypes.USE_OF_WE_AFS_IA, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator),
                        new WorkEquipmentCheckboxHandler("Bilaga A¤".ToTranslatable(), "Tekniska krav (minimikrav)¤".ToTranslatable(), () => !document.MachineryDirective, DefaultRiskItemTypes.USE_OF_WE_AFS_A, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator),
                        new WorkEquipmentCheckboxHandler("Bilaga B¤".ToTranslatable(), "Organisatoriska krav¤".ToTranslatable(), () => true, DefaultRiskItemTypes.USE_OF_WE_AFS_B, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator)
                    };
                }

                if (visibleTypes.Contains(UseOfWorkEquipmentLegalFrameworkType.Directive))
                {
                    radiobuttonByType[UseOfWorkEquipmentLegalFrameworkType.Directive] = firstCol.AddElement(new RadioButton(), 0, radiobuttonByType.Count);
                    checkboxesByType[UseOfWorkEquipmentLegalFrameworkType.Directive] = new[]
                    {
                        new WorkEquipmentCheckboxHandler("Artikel 3-10¤".ToTranslatable(), "Arbetsgivarens skyldigheter¤".ToTranslatable(), () => true, DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator),
                        new WorkEquipmentCheckboxHandler("Bilaga I¤".ToTranslatable(), "Minimikrav¤".ToTranslatable(), () => !document.MachineryDirective, DefaultRiskItemTypes.USE_OF_WE_DIR_1, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator),
                        new WorkEquipmentCheckboxHandler("Bilaga II¤".ToTranslatable(), "Användning av arbetsutrustning¤".ToTranslatable(), () => true, DefaultRiskItemTypes.USE_OF_WE_DIR_2, selectedRiskItemTypeHandler, fourthRow, ref rowIndex,  translator)
                    };
                }

                // IsChecked is set before Checked is subscribed, so setting the initial selection
                // does not write back to the document. Each foreach iteration has its own item
                // variable, so every button's lambda writes its own key.
                foreach (var item in radiobuttonByType)
                {
                    item.Value.IsChecked = document.UseOfWorkEquipmentLegalFramework == item.Key;
                    item.Value.Checked += (s, e) => document.UseOfWorkEquipmentLegalFramework = item.Key;
                    item.Value.Margin = new Thickness(35, 4, 4, 4);
                }

                // Must run before UpdateFields, because UpdateLanguage creates cmbType and
                // cmbDirective and UpdateFields uses both.
                UpdateLanguage();

                UpdateFields();

                // Only these document properties affect this section; changes to any other
                // property name are ignored.
                var propertiesOfInterest = new HashSet<string>(
                [
                    nameof(document.SelectedRiskItemTypeIdsJson),
                    nameof(document.MachineryDirective),
                    nameof(document.MachineryDirectiveOption),
                    nameof(document.UseOfWorkEquipment),
                    nameof(document.UseOfWorkEquipmentLegalFramework),
                    nameof(document.UseOfWorkEquipmentType)
                ]);

                // Every matching change, whichever control or code caused it, leads to a call to
                // UpdateFields.
                document.PropertyChanged += (s, e) =>
                {
                    if (propertiesOfInterest.Contains(e.PropertyName))
                    {
                        UpdateFields();
                    }
                };
            }

            /// <summary>
            /// Re-translates all text and rebuilds both combos, because their item texts are fixed
            /// when a combo is built; each new combo starts on the document's current value.
            /// </summary>
            public void UpdateLanguage()
            {
                chkDirective.Content = languagePack.DisplayName.Translate(translator);
                chkDirective.SetToolTip(languagePack.Description.Translate(translator));
                chkUseOfWorkEquipment.Content = translator.Translate("Användning av arbetsutrustning¤");
                otherOptions.Text = translator.Translate("Ytterligare krav för vissa maskinkategorier:¤");

                // The old combo must leave the grid first, otherwise the new one would sit on top
                // of it in the same cell.
                if (cmbType != null)
                {
                    grid.Children.Remove(cmbType);
                }
                // Keys are UseOfWorkEquipmentType names so the selection callback can parse them
                // back; Undefined is shown with the shared select prompt.
                cmbType = grid.AddElement(new CeComboBox([
                    new ComboItem(UseOfWorkEquipmentType.Undefined.ToString(), AppLang.SELECT_WITH_MINUS_AROUND.Translate(translator)),
                    new ComboItem(UseOfWorkEquipmentType.Existing.ToString(), translator.Translate("Befintlig utrustning¤")),
                    new ComboItem(UseOfWorkEquipmentType.Transformation.ToString(), translator.Translate("Ombyggnad/tillbyggnad¤"))
                ], false, document.UseOfWorkEquipmentType.ToString(), key =>
                {
                    // A key that is not an enum name throws rather than leaving the document
                    // unchanged; every key built above parses.
                    if (!Enum.TryParse(key, out UseOfWorkEquipmentType result))
                    {
                        throw new Exception($"Cannot parse {key} to UseOfWorkEquipmentType");
                    }

                    document.UseOfWorkEquipmentType = result;
                })
                {
                    Margin = new Thickness(11, 3, 16, 16)
                }, 1, 2);
                // Shown only while work equipment use is on and the machinery directive is off;
                // Hidden still reserves the combo's space, unlike Collapsed.
                cmbType.Visibility = !document.MachineryDirective && document.UseOfWorkEquipment ? Visibility.Visible : Visibility.Hidden;

                // Each option's key is its Type name. The label is the translated text, followed
                // by the translated description in parentheses when there is one, e.g. text T with
                // description D gives "T (D)".
                var items = languagePack.Options.Select(x => new ComboItem(
                        x.Type.ToString(),
                        x.Description.IsNullOrEmpty() ? x.Text.Translate(translator) : $"{x.Text.Translate(translator)} ({x.Description.Translate(translator)})"
                    )).ToArray();

                cmbDirective = new CeComboBox(
                    items,
                    false,
                    document.MachineryDirectiveOption.ToString(),
                    key =>
                    {
                        // Same rule as the type combo: a key that does not parse as
                        // MachineryDirectiveType throws.
                        if (!Enum.TryParse(key, out MachineryDirectiveType result))
                        {
                            throw new Exception($"Cannot parse {key} to MachineryDirectiveType");
                        }

                        document.MachineryDirectiveOption = result;
                    })
                {
                    Margin = new Thickness(11, 3, 16, 6)
                };
                // Assigning the holder's Content drops the previous combo, so no explicit removal
                // is needed as it is for cmbType.
                directiveComboParent.Content = cmbDirective;
                // Editing the directive option only makes sense while the directive checkbox is
                // on; UpdateFields repeats this rule on every change.
                cmbDirective.IsEnabled = document.MachineryDirective;

                // Only frameworks that have a radio button are relabelled; names for the others
                // are skipped.
                foreach (var pair in optionNames)
                {
                    if (radiobuttonByType.TryGetValue(pair.Key, out var element))
                    {
                        element.Content = pair.Value.Translate(translator);
                    }
                }

                // Covers the checkbox sets of all frameworks, hidden ones included, so a set shows
                // current text when a later framework switch reveals it.
                foreach (var optionalType in checkboxesByType.Values.SelectMany(x => x))
                {
                    optionalType.UpdateText();
                }

                foreach (var optionalType in optionalTypes)
                {
                    optionalType.UpdateText();
                }
            }

            /// <summary>
            /// Pushes document state into every control; it runs once from the constructor and
            /// again for each watched PropertyChanged. Setting IsChecked on the two checkboxes can
            /// raise their Checked or Unchecked handlers, which then write the same value back to
            /// the document.
            /// </summary>
            private void UpdateFields()
            {
                chkUseOfWorkEquipment.IsChecked = document.UseOfWorkEquipment;
                chkDirective.IsChecked = document.MachineryDirective;
                cmbDirective.IsEnabled = document.MachineryDirective;

                // Switching work equipment on with no framework chosen assigns the default
                // framework; this write changes one of the watched properties.
                if (document.UseOfWorkEquipment && document.UseOfWorkEquipmentLegalFramework == UseOfWorkEquipmentLegalFrameworkType.Undefined)
                {
                    document.UseOfWorkEquipmentLegalFramework = defaultType;
                }

                // Optional type checkboxes keep their checked state but can only be changed while
                // the machinery directive is on.
                foreach (var optionalType in optionalTypes)
                {
                    optionalType.UpdateFields();
                    optionalType.CheckBox.IsEnabled = document.MachineryDirective;
                }

                // SelectedKey uses the same enum-name keys the combos were built with.
                cmbDirective.SelectedKey = document.MachineryDirectiveOption.ToString();
                cmbType.SelectedKey = document.UseOfWorkEquipmentType.ToString();

                cmbType.Visibility = !document.MachineryDirective && document.UseOfWorkEquipment ? Visibility.Visible : Visibility.Hidden;

                // Radio buttons are shown only while work equipment use is on, whichever framework
                // is selected.
                foreach (var pair in radiobuttonByType.Values)
                {
                    pair.SetVisibility(document.UseOfWorkEquipment);
                }

                // Example: with UseOfWorkEquipment true and framework AFS, only the AFS set is
                // shown and refreshed; the AFS2023 and Directive sets are hidden and not refreshed
                // until one of them is selected.
                foreach (var item in checkboxesByType)
                {
                    var visible = document.UseOfWorkEquipment && document.UseOfWorkEquipmentLegalFramework == item.Key;
                    foreach (var box in item.Value)
                    {
                        box.Visible = visible;
                        if (visible)
                        {
                            box.UpdateFields();
                        }
                    }
                }
            }

            internal void SetColors(ColorPair colors)
            {
                // Applies the pair to the work equipment checkbox, the radio buttons and the
                // framework checkbox sets, then passes it on to the optional type handlers.
                chkUseOfWorkEquipment.Background = colors.Background.ToBrush();
                chkUseOfWorkEquipment.Foreground = colors.Foreground.ToBrush();

                foreach (var item in radiobuttonByType.Values)
                {
                    item.Background = colors.Background.ToBrush();
                    item.Foreground = colors.Foreground.ToBrush();
                }
                foreach (var pair in checkboxesByType.SelectMany(x => x.Value))
                {
                    pair.SetColors(colors);
                }
                foreach (var item in optionalTypes)
                {
                    item.SetColor(colors);
                }
            }

            /// <summary>
            /// Binds one checkbox to whether a single risk item type id is in the document's
            /// selected set: checking adds the id and unchecking removes it.
            /// </summary>
            private sealed class OptionalTypeCheckboxHandler
            {
                public CheckBox CheckBox { get; }

                private readonly TString checkboxText;
                private readonly RiskItemTypeId riskItemTypeId;
                private readonly SelectedRiskItemTypeHandler selectedRiskItemTypeHandler;
                private readonly IUITranslator translator;

                public OptionalTypeCheckboxHandler(TString checkboxText, RiskItemTypeId riskItemTypeId, SelectedRiskItemTypeHandler selectedRiskItemTypeHandler, IUITranslator translator)
                {
                    CheckBox = new CheckBox
                    {
                        Margin = new Thickness(10, 4, 4, 4)
                    };
                    CheckBox.Checked += (s, e) => selectedRiskItemTypeHandler.Add(riskItemTypeId);
                    CheckBox.Unchecked += (s, e) => selectedRiskItemTypeHandler.Remove(riskItemTypeId);
                    this.checkboxText = checkboxText;
                    this.riskItemTypeId = riskItemTypeId;
                    this.selectedRiskItemTypeHandler = selectedRiskItemTypeHandler;
                    this.translator = translator;
                }

                public void UpdateFields()
                {
                    // Reads membership back from the selected set, so the checkbox follows changes
                    // made elsewhere as long as the caller runs this.
                    CheckBox.IsChecked = selectedRiskItemTypeHandler.Contains(riskItemTypeId);
                }

                public void UpdateText()
                {
                    // The label is kept translatable so UpdateLanguage can translate it again
                    // after a language switch.
                    CheckBox.Content = checkboxText.Translate(translator);
                }
                public void SetColor(ColorPair color)
                {
                }
            }

            /// <summary>
            /// Works like OptionalTypeCheckboxHandler, but places its own checkbox and help text in
            /// a row of a shared grid and gets its enabled-state rule from a delegate.
            /// </summary>
            private sealed class WorkEquipmentCheckboxHandler
            {
                private readonly CheckBox checkBox;
                private readonly TextBlock textBlock;
                private readonly TString checkboxText;
                private readonly TString helpText;
                /// <summary>
                /// Evaluated on every UpdateFields call, so it can depend on document state that
                /// changes later, such as MachineryDirective.
                /// </summary>
                private readonly Func<bool> getIsEnabled;
                private readonly RiskItemTypeId riskItemTypeId;
                private readonly SelectedRiskItemTypeHandler selectedRiskItemTypeHandler;
                private readonly IUITranslator translator;

                public WorkEquipmentCheckboxHandler(
                    TString checkboxText,
                    TString helpText,
                    Func<bool> getIsEnabled,
                    RiskItemTypeId riskItemTypeId,
                    SelectedRiskItemTypeHandler selectedRiskItemTypeHandler,
                    Grid parent, ref int row,
                    IUITranslator translator)
                {
                    // Incrementing first leaves the caller's counter on the last used row, so the
                    // next handler takes the row after it. The loop then adds definitions until
                    // index row exists; e.g. row 4 with three definitions adds two more, giving
                    // indices 3 and 4.
                    row++;
                    while (parent.RowDefinitions.Count <= row)
                    {
                        parent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    }
                    this.checkboxText = checkboxText;
                    this.helpText = helpText;
                    this.getIsEnabled = getIsEnabled;
                    this.riskItemTypeId = riskItemTypeId;
                    this.selectedRiskItemTypeHandler = selectedRiskItemTypeHandler;
                    this.translator = translator;
                    // Checkbox in column 0, help text in column 1 of the same row.
                    checkBox = parent.AddElement(new CheckBox { Margin = new Thickness(10, 4, 4, 4) }, 0, row);
                    checkBox.Checked += (s, e) => selectedRiskItemTypeHandler.Add(riskItemTypeId);
                    checkBox.Unchecked += (s, e) => selectedRiskItemTypeHandler.Remove(riskItemTypeId);
                    textBlock = parent.AddElement(new TextBlock(), 1, row);
                    // Initial state and text are applied at once, so a handler is complete as soon
                    // as it is constructed.
                    UpdateFields();
                    UpdateText();
                }

                public bool Visible
                {
                    // Checkbox and text are always shown or hidden together, so reading only the
                    // checkbox gives the state of both.
                    get => checkBox.Visibility == Visibility.Visible;
                    set
                    {
                        checkBox.SetVisibility(value);
                        textBlock.SetVisibility(value);
                    }
                }

                public void UpdateText()
                {
                    checkBox.Content = checkboxText.Translate(translator);
                    textBlock.Text = helpText.Translate(translator);
                }

                public void UpdateFields()
                {
                    // The delegate is re-evaluated on each call, so the enabled state follows the
                    // current document state.
                    checkBox.IsEnabled = getIsEnabled();
                    checkBox.IsChecked = selectedRiskItemTypeHandler.Contains(riskItemTypeId);
                }

                public void SetColors(ColorPair colors)
                {
                    checkBox.Background = colors.Background.ToBrush();
                    checkBox.Foreground = colors.Foreground.ToBrush();
                    textBlock.Foreground = colors.Foreground.ToBrush();
                    textBlock.Background = colors.Background.ToBrush();
                }
            }
        }
    }
}
