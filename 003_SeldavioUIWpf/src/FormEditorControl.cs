/*
 * Builds WPF form editors from an IFormEditorController's form and keeps each one in step with the
 * model and the user's language. The factory creates every FormEditorControl and tracks it through
 * a weak reference. On a language change it calls UpdateLanguage on live controls and drops
 * collected or disposed ones. The control's constructor lays out a four-column grid with a title,
 * a subtitle and one block of rows per section, picking a text, textbox, combo box or checkbox for
 * each field type. Section and field PropertyChanged events rerun the section's update, which
 * pushes visibility, enabled state, texts and values into the elements, while user edits flow back
 * through field.Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Seldavio.Data.Contract;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.GenericForms;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// Creates form editor controls and, as a language change listener, retranslates every control
    /// it has created that is still alive and not disposed.
    /// </summary>
    [AutoRegister]
    public sealed class FormEditorControlFactory
        : IFormEditorControlFactory,
          IUserLanguageChangeListner
    {
        private static readonly ILogger? logger = Logger.GetLogger<FormEditorControlFactory>();
        /// <summary>
        /// Weak references let a control be garbage collected once the UI no longer holds it, even
        /// though the factory still has an entry for it. The Guid keys only need to be unique.
        /// </summary>
        private readonly Dictionary<Guid, WeakReference<FormEditorControl>> controls = new Dictionary<Guid, WeakReference<FormEditorControl>>();

        int IUserLanguageChangeListner.SortOrder => 100;

        IFormEditorControl IFormEditorControlFactory.GetFormEditorControl(IFormEditorController controller)
        {
            FormEditorControl formEditorControl = new FormEditorControl(controller);
            // The entry stays until a later language change finds it collected or disposed.
            controls.Add(Guid.NewGuid(), new WeakReference<FormEditorControl>(formEditorControl));
            return formEditorControl;
        }

        void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
        {
            // Stale keys are gathered here and removed after the loop, because a Dictionary cannot
            // be modified while it is being enumerated.
            List<Guid> list = [];
            foreach (KeyValuePair<Guid, WeakReference<FormEditorControl>> control in controls)
            {
                // An entry is stale when its target has been collected or when Dispose has been
                // called on it. Live targets are retranslated in place.
                if (!control.Value.TryGetTarget(out var target) || target.IsDiposed)
                {
                    list.Add(control.Key);
                }
                else
                {
                    target.UpdateLanguage();
                }
            }

            controls.Remove(list);
        }

        private sealed class FormEditorControl
            : ContentControl,
              IFormEditorControl,
              ITranslatableContent,
              IDisposable
        {
            private readonly IFormEditorController controller;
            /// <summary>
            /// Links a created element to its field and to the action that copies model state into
            /// it. Field is null for a section header, so that element's visibility defaults to
            /// true.
            /// </summary>
            private sealed record FieldAndElement(IFormField? Field, FrameworkElement Element, Action? UpdateText);

            /// <summary>
            /// Holds the title refresh and one visibility refresh per section. UpdateLanguage
            /// replays these actions.
            /// </summary>
            private readonly List<Action> updateLangActions = [];

            public FrameworkElement Element => this;

            public FormEditorControl(IFormEditorController controller)
            {
                this.controller = controller;
                // The editor background comes from the theme's Form style in its default state.
                ICeElementStyle style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.Form);
                base.Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush();
                // Stands in for the scroll view whenever the form is not visible.
                CeTextBlock noFormTextblock = new CeTextBlock(CeVisualElement.FormNoContentLabel, this.controller.Translator.Translate("Innehållet kan inte visas just nu¤"))
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                Grid grid = new Grid()
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch
                };

                grid.Margin = style.Layout.Margin;

                // Column 0 is auto-sized but at least 160 wide. Columns 1 and 2 share the
                // remaining width 10 to 1, and column 3 keeps at least 50.
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 160 });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 50 });

                //Title 
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                // Title and subtitle take rows 0 and 1 across two columns. They start empty and
                // are filled by UpdateTitle.
                var title = grid.AddElement(new CeTextBlock(CeVisualElement.FormMainTitle, string.Empty), 0, 0, 2);
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                var subTitle = grid.AddElement(new CeTextBlock(CeVisualElement.FormSubTitle, string.Empty), 0, 1, 2);


                // Form must be non-null here, because Sections is read through a null-forgiving
                // access. Each section appends its own rows below the subtitle.
                foreach (var formSection in this.controller.Form!.Sections)
                {
                    AppendSection(formSection, grid);
                }

                var scroll = new ScrollViewer()
                {
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                void UpdateMaxControlWidth()
                {
                    // Keeps the grid 20 narrower than the scroll viewer so the vertical scrollbar
                    // has room. For example, a width of 500 gives 480, and a width of 15 gives 0
                    // instead of a negative value. At construction ActualWidth is still 0, so the
                    // real limit is only set once SizeChanged fires.
                    grid.MaxWidth = Math.Max(0, scroll.ActualWidth - 20);
                }

                UpdateMaxControlWidth();

                scroll.SizeChanged += (s, e) => UpdateMaxControlWidth();

                scroll.Content = grid;

                void UpdateTitle()
                {
                    // The Form PropertyChanged handler stays subscribed after Dispose, so this
                    // guard keeps a disposed control from touching its content.
                    if (IsDiposed)
                    {
                        return;
                    }

                    if (this.controller?.Form?.Visible == true)
                    {
                        // A visible form shows the scroll view and retranslates the title texts.
                        // Otherwise only the placeholder text is shown, and the titles keep their
                        // last values.
                        Content = scroll;
                        title.Text = this.controller.Form.Title.Translate(this.controller.Translator);
                        subTitle.Text = this.controller.Form.SubTitle.Translate(this.controller.Translator);
                    }
                    else
                    {
                        Content = noFormTextblock;
                    }
                }

                UpdateTitle();

                this.controller.Form.PropertyChanged += (s, e) => UpdateTitle();

                // This is added after the sections are appended, so UpdateLanguage refreshes the
                // sections first and the title last.
                updateLangActions.Add(UpdateTitle);

                VerticalAlignment = VerticalAlignment.Stretch;
                HorizontalAlignment = HorizontalAlignment.Stretch;

            }

            private void AppendSection(IFormSection formSection, Grid grid)
            {
                // page header
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                // The section header goes into the row just added, spanning two columns.
                var title = grid.AddElement(new CeTextBlock(CeVisualElement.FormGroupHeader, string.Empty), 0, grid.RowDefinitions.Count - 1, 2);

                List<FieldAndElement> elements = [new FieldAndElement(null, title, UpdateText: () => title.Text = formSection.Title.Translate(controller.Translator))];

                var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.FormEditor);

                void UpdateVisibility()
                {
                    // Editing is allowed only when the controller's access type is ReadWrite. This
                    // value is combined with each element's own rule below.
                    bool isEnabled = this.controller.AccessType == AccessTypeEnum.ReadWrite;
                    if (IsDiposed)
                    {
                        return;
                    }

                    // hidden holds the section's Visible flag. When it is true, each element
                    // follows its field's visibility and gets its text or value refreshed. When it
                    // is false, every element of the section is hidden without any refresh.
                    var hidden = formSection.Visible;
                    foreach ((IFormField? field, FrameworkElement element, Action? updateText) in elements)
                    {
                        if (hidden)
                        {
                            element.SetVisibility(field?.Visible ?? true);
                            updateText?.Invoke();
                            // Checkboxes also need their own field to be ReadWrite. Every other
                            // element just follows the form-level access.
                            element.IsEnabled = isEnabled && (element is not CheckBox || field?.AccessType == AccessTypeEnum.ReadWrite);
                        }
                        else
                        {
                            element.SetVisibility(false);
                        }
                    }
                }

                // Any section property change reruns the update for the whole section, whatever
                // property changed.
                formSection.PropertyChanged += (s, e) => UpdateVisibility();
                // fields
                foreach (IFormField field in formSection.Fields)
                {
                    void AddChangeListner()
                    {
                        // A change to any single field also refreshes all elements of its section.
                        // This is how model values reach textboxes, combo boxes and checkboxes.
                        field.PropertyChanged += (s, e) => UpdateVisibility();
                    }
                    AddChangeListner();

                    grid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    });
                    switch (field.FieldType)
                    {
                        case FormFieldType.Paragraph:
                            // A paragraph fills the new row across columns 0 and 1, with no
                            // separate label.
                            var tx = grid.AddElement(new CeTextBlock(CeVisualElement.FormParagraph, string.Empty), 0, grid.RowDefinitions.Count - 1, 2);
                            elements.Add(new FieldAndElement(field, tx, UpdateText: () => tx.Text = field.Title.Translate(this.controller.Translator)));


                            // ApplyFormat is declared in this switch section, but as a local
                            // function of the switch block it is also used by the label and value
                            // builders of the other cases.
                            void ApplyFormat(TextBlock textBlock)
                            {
                                if (field.ParagraphOptions.IsFlagSet(ParagraphOptions.Italic))
                                {
                                    textBlock.FontStyle = FontStyles.Italic;
                                }

                                if (field.ParagraphOptions.IsFlagSet(ParagraphOptions.Bold))
                                {
                                    textBlock.FontWeight = FontWeights.Bold;
                                }

                                if (field.ParagraphOptions.IsFlagSet(ParagraphOptions.Header))
                                {
                                    // A Header paragraph gets 22 added to its top margin and 3
                                    // added to its bottom margin. For example, a zero margin
                                    // becomes top 22 and bottom 3.
                                    textBlock.Margin = new Thickness(textBlock.Margin.Left, textBlock.Margin.Top + 22, textBlock.Margin.Left, textBlock.Margin.Bottom + 3);
                                }

                                if (field.ParagraphOptions.IsFlagSet(ParagraphOptions.Warning))
                                {
                                    FixLater.Question("Do we need to handle this case?");
                                }
                            }

                            ApplyFormat(tx);

                            break;
                        case FormFieldType.Textbox:
                            {
                                void fieldLabel()
                                {
                                    var label = grid.AddElement(new CeTextBlock(CeVisualElement.FormLabel, string.Empty), 0, grid.RowDefinitions.Count - 1, 1);
                                    elements.Add(new FieldAndElement(field, label, UpdateText: () => label.Text = field.Title.Translate(this.controller.Translator)));
                                    ApplyFormat(label);
                                }

                                void fieldValue()
                                {
                                    var textValue = grid.AddElement(new CeTextBlock(CeVisualElement.FormLabel, string.Empty), 1, grid.RowDefinitions.Count - 1, 1);
                                    elements.Add(new FieldAndElement(field, textValue, UpdateText: () => textValue.Text = field.GetTextFromValue(this.controller.Translator)));
                                    ApplyFormat(textValue);
                                }


                                fieldLabel();

                                // A ReadOnly field is shown as text formatted by GetTextFromValue.
                                // Any other access type gets an editable textbox.
                                if (field.AccessType == AccessTypeEnum.ReadOnly)
                                {
                                    fieldValue();
                                }
                                else
                                {

                                    var titleExist = !field.Title.IsNullOrEmpty();
                                    // With a title, the textbox starts in column 1 and spans 1
                                    // column. Without one, it starts in column 0 and spans 2.
                                    // Either way it ends at column 1.
                                    var textbox = grid.AddElement(new CeTextBox() { TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch, }, titleExist ? 1 : 0, grid.RowDefinitions.Count - 1, 2 - (titleExist ? 1 : 0));
                                    textbox.SetFontAndForegroundToControl(style);
                                    elements.Add(new FieldAndElement(field, textbox, () =>
                                    {
                                        // The text is written only when it differs from the field.
                                        // A value the textbox itself just committed then comes
                                        // back equal and leaves the control untouched.
                                        if (textbox.Text != field.Value)
                                        {
                                            textbox.Text = field.Value;
                                        }
                                    }));
                                    // Typed text reaches the model only when focus leaves, not on
                                    // every keystroke.
                                    textbox.LostKeyboardFocus += (s, e) => field.Value = textbox.Text;
                                }
                            }
                            break;
                        case FormFieldType.DropDown:
                            {
                                void fieldLabel()
                                {
                                    var label = grid.AddElement(new CeTextBlock(CeVisualElement.FormLabel, string.Empty), 0, grid.RowDefinitions.Count - 1, 1);
                                    elements.Add(new FieldAndElement(field, label, () => label.Text = field.Title.Translate(controller.Translator)));
                                    ApplyFormat(label);
                                }

                                void fieldValue()
                                {
                                    var textValue = grid.AddElement(new CeTextBlock(CeVisualElement.FormLabel, string.Empty), 1, grid.RowDefinitions.Count - 1, 1);
                                    elements.Add(new FieldAndElement(field, textValue, UpdateText: () => textValue.Text = field.GetTextFromValue(this.controller.Translator)));
                                    ApplyFormat(textValue);
                                }

                                fieldLabel();

                                if (field.AccessType == AccessTypeEnum.ReadOnly)
                                {
                                    fieldValue();
                                }
                                else
                                {
                                    // The lambda given to CeComboBox assigns its argument to
                                    // field.Value. Losing focus also writes SelectedKey back.
                                    var cmb = grid.AddElement(new CeComboBox(field.ValueList, false, field.Value, s => field.Value = s), 1, grid.RowDefinitions.Count - 1, 1);

                                    cmb.SetFontAndForegroundToControl(style);
                                    elements.Add(new FieldAndElement(field, cmb, () =>
                                    {
                                        // As with the textbox, SelectedKey is set only when it
                                        // differs from the field value.
                                        if (cmb.SelectedKey != field.Value)
                                        {
                                            cmb.SelectedKey = field.Value;
                                        }
                                    }));
                                    cmb.LostKeyboardFocus += (s, e) => field.Value = cmb.SelectedKey;
                                }
                            }
                            break;
                        case FormFieldType.Checkbox:
                            {
                                void fieldLabel()
                                {
                                    var label = grid.AddElement(new CeTextBlock(CeVisualElement.FormLabel, string.Empty), 0, grid.RowDefinitions.Count - 1, 1);
                                    elements.Add(new FieldAndElement(field, label, UpdateText: () => label.Text = field.Title.Translate(this.controller.Translator)));
                                    ApplyFormat(label);
                                }

                                fieldLabel();


                                // Checkbox fields must have field.Checkbox set, because IsChecked
                                // reads it through a null-forgiving access. The initial IsEnabled
                                // is replaced by the rule in UpdateVisibility when that runs at
                                // the end of the section.
                                var chk = grid.AddElement(new CheckBox()
                                {
                                    Content = field.Checkbox?.Text.Translate(controller.Translator),
                                    IsChecked = field.Value == field.Checkbox!.CheckedValue,
                                    IsEnabled = field.AccessType == AccessTypeEnum.ReadWrite,
                                    VerticalAlignment = VerticalAlignment.Center
                                }, 1, grid.RowDefinitions.Count - 1, 1);

                                void UpdateValue()
                                {
                                    // Maps the checked state onto the field's own checked and
                                    // unchecked values rather than a boolean.
                                    field.Value = chk.IsChecked == true ? field.Checkbox!.CheckedValue : field.Checkbox.UncheckedValue;
                                }

                                chk.Unchecked += (s, e) => UpdateValue();
                                chk.Checked += (s, e) => UpdateValue();

                                chk.SetFontAndForegroundToControl(style);
                                elements.Add(new FieldAndElement(field, chk, UpdateText: () =>
                                {
                                    // An indeterminate null state counts as unchecked. The guard
                                    // avoids setting IsChecked to a state it already has.
                                    var isChecked = field.Value == field.Checkbox.CheckedValue;
                                    if (chk.IsChecked.GetValueOrDefault() != isChecked)
                                    {
                                        chk.IsChecked = isChecked;
                                    }
                                }));
                            }

                            break;

                        default:
                            break;
                    }
                }

                // Registering the section update lets a language change retranslate the header,
                // labels, paragraphs and read-only values of this section.
                updateLangActions.Add(UpdateVisibility);

                // All texts were created empty, so this first run fills them and applies
                // visibility and enabled state.
                UpdateVisibility();
            }

            public void UpdateLanguage()
            {
                // Runs the title action and the section actions in the order they were added.
                if (!IsDiposed)
                {
                    foreach (var action in updateLangActions)
                    {
                        action();
                    }
                }
            }

            /// <summary>
            /// Set only by Dispose and never reset. The factory and the update guards check it.
            /// </summary>
            public bool IsDiposed { get; private set; } = false;

            public void Dispose()
            {
                IsDiposed = true;
                // Clearing the actions stops language refreshes, but the PropertyChanged
                // subscriptions remain. Those handlers rely on the IsDiposed checks to return
                // early.
                updateLangActions.Clear();
            }
        }
    }
}
