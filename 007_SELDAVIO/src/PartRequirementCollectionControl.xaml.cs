/*
 * Edits a list of part requirement rows, bound as the control's collection data context, under six
 * columns whose headers are translated Swedish strings. A single field tracks the target row. The
 * focus handlers set it, and the add, insert, remove and paste handlers read it and then move it
 * to the row they changed. Pasting tab- and newline-separated text fills cells from the focused
 * row and grid column onward, appending rows as needed and mapping column numbers to requirement
 * properties. SetStyle colours the grid and header labels with a style's default-state colours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio
{
    /// <summary>
    /// Interaction logic for PartRequirementCollectionControl.xaml
    /// </summary>
    public partial class PartRequirementCollectionControl : UserControl
    {
        /// <summary>
        /// Row that the button and paste handlers act on. It is null when the focused element has
        /// no row or after the last row is removed. It is a reference into the bound collection and
        /// is located again with IndexOf.
        /// </summary>
        private IPartRequirement lastSelected = null;

        /// <summary>
        /// Creates a new instance of the object.
        /// </summary>
        public PartRequirementCollectionControl()
            : base()
        {
            InitializeComponent();

            // UpdateLanguage resolves a translator through the service locator, so it is skipped
            // when the designer hosts the control.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                UpdateLanguage();
            }
        }

        /// <summary>
        /// Sets the six header texts from Swedish source keys; it can be called again to refresh
        /// them with the current translator.
        /// </summary>
        public void UpdateLanguage()
        {
            var ts = SeldavioServices.Get<IUITranslator>();

            lbCol0.Text = ts.Translate("Maskindel/apparat/installation¤");
            lbCol1.Text = ts.Translate("Tillv. år¤");
            lbCol2.Text = ts.Translate("ID-nr¤");
            lbCol3.Text = ts.Translate("Leverantör/underleverantör/installatör¤");
            lbCol4.Text = ts.Translate("Krav på leverantör/underleverantör/installatör¤");
            lbCol5.Text = ts.Translate("Godk.¤");
        }

        /// <summary>
        /// Focuses the first TextBox inside the container generated for the target row; nothing
        /// happens if the item has no container yet.
        /// </summary>
        private void UpdateFocus()
        {
            if (lastSelected != null)
            {
                var container = requirements.ItemContainerGenerator.ContainerFromItem(lastSelected) as FrameworkElement;
                if (container != null)
                {
                    // Measuring applies the container's template, so its TextBox children exist
                    // for the visual search; the 400 by 400 size only serves as the constraint for
                    // that pass.
                    container.Measure(new Size(400, 400));

                    // Returns after focusing the first TextBox found, so no later TextBox is
                    // visited.
                    foreach (var control in container.FindVisualChildren<TextBox>())
                    {
                        control.Focus();
                        return;
                    }
                }
            }
        }

        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.TryGetCollectionDataContext<IPartRequirement>(out var rows))
            {
                // The new row is appended at the end, becomes the target and receives focus.
                var newRequirement = rows.New();
                rows.Add(newRequirement);

                lastSelected = newRequirement;
                UpdateFocus();
            }
        }

        private void btRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lastSelected == null)
                return;

            var ts = SeldavioServices.Get<IUITranslator>();

            // Pushes pending text box edits into the bound row so that IsFilledIn sees the latest
            // values before the code decides whether to ask.
            DataBindingUtil.TriggerDataBindingUpdate(this);

            // Only rows with content need confirmation; choosing cancel leaves the list unchanged.
            if (lastSelected.IsFilledIn() && !DefaultOptionQuestionResolver.AskYesOrCancel(
                "Är du säker på att du vill ta bort aktuell rad?¤".ToTranslatable(), ts, "Ja, ta bort raden¤".ToTranslatable()))
                return;

            if (this.TryGetCollectionDataContext<IPartRequirement>(out var rows) && rows.Count > 0)
            {
                var index = rows.IndexOf(lastSelected);
                if (index < 0)
                    return;
                rows.RemoveAt(index);
                // The target moves to the row now at the same index, or to the previous row when
                // the last one was removed. Example: with three rows, removing index 2 leaves a
                // count of 2, so the index becomes 1. Removing the only row gives -1 and clears
                // the target.
                if (index > rows.Count - 1)
                    index--;
                
                if (index == -1)
                    lastSelected = null;
                else
                    lastSelected = rows[index];
            }

            UpdateFocus();
        }

        /// <summary>
        /// Inserts an empty row before the target row and makes it the new target; unlike add and
        /// remove, this handler does not move focus.
        /// </summary>
        private void btInsert_Click(object sender, RoutedEventArgs e)
        {
            if (lastSelected != null && this.TryGetCollectionDataContext<IPartRequirement>(out var rows))
            {
                var index = rows.IndexOf(lastSelected);
                if (index < 0)
                    return;

                var newRequirement = rows.New();
                rows.Insert(index, newRequirement);
                lastSelected = newRequirement;
            }
        }

        private void RequirementTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // This method supports paste operations where the clipboard contains tab separated rows.
            // It is intended such that the content pasted, initially originates from the clipboard
            // of an excel application.

            if (!TryGetClipboardTable(e.DataObject, out var rows))
                return;

            // An empty table or a single cell returns without cancelling, so the text box performs
            // its normal paste.
            if (rows.Count == 0 || rows[0].Count == 0 || (rows.Count == 1 && rows[0].Count == 1))
                return;

            if (!this.TryGetCollectionDataContext<IPartRequirement>(out var requirements))
                return;

            var control = sender as FrameworkElement;
            if (control == null)
                return;

            // Uses the row bound to the control being pasted into, and falls back to the last
            // focused row.
            if (!control.TryGetDataContext<IPartRequirement>(out var requirement))
                requirement = lastSelected;

            if (requirement == null)
                return;

            var index0 = requirements.IndexOf(requirement);
            if (index0 < 0)
                return;

            // The control's grid column selects the first property written. Pasting three cells
            // into column 3 fills columns 3, 4 and 5; cells beyond column 5 are ignored by
            // SetRequirementValue.
            var column0 = Grid.GetColumn(control);

            for (var i = 0; i < rows.Count; i++)
            {
                var index = index0 + i;
                // Rows are appended until index0 + i exists, so a paste longer than the rest of
                // the list extends it.
                while (index >= requirements.Count)
                    requirements.Add(requirements.New());

                var r = requirements[index];

                for (var c = 0; c < rows[i].Count; c++)
                {
                    SetRequirementValue(r, column0 + c, rows[i][c]);
                }
            }

            // The last pasted row becomes the target; Min keeps the index inside the list.
            lastSelected = requirements[Math.Min(index0 + rows.Count - 1, requirements.Count - 1)];
            // Cancelling the command stops the text box from also inserting the raw clipboard
            // text.
            e.CancelCommand();
        }

        /// <summary>
        /// Splits clipboard Unicode text into rows on line breaks and into cells on tabs. It
        /// returns false when the data is missing or empty, or when the text has no tab or line
        /// break and is therefore a plain single-value paste.
        /// </summary>
        private static bool TryGetClipboardTable(IDataObject dataObject, out List<List<string>> rows)
        {
            rows = null;

            if (dataObject == null || !dataObject.GetDataPresent(DataFormats.UnicodeText))
                return false;

            if (!(dataObject.GetData(DataFormats.UnicodeText) is string text) || string.IsNullOrEmpty(text))
                return false;

            if (!text.Contains("\t") && !text.Contains("\r") && !text.Contains("\n"))
                return false;

            // Converts CRLF and lone CR to LF, so every line-ending style splits the same way.
            text = text.Replace("\r\n", "\n").Replace('\r', '\n');

            rows = text
                .Split(new[] { '\n' }, StringSplitOptions.None)
                .Select(row => row.Split('\t').ToList())
                .ToList();

            // Drops trailing empty lines such as the one left by a final line break. Example:
            // "a\tb\n" splits into [[a,b],[""]] and is trimmed to [[a,b]].
            while (rows.Count > 0 && rows[rows.Count - 1].Count == 1 && string.IsNullOrEmpty(rows[rows.Count - 1][0]))
                rows.RemoveAt(rows.Count - 1);

            return rows.Count > 0;
        }

        /// <summary>
        /// Maps a zero-based grid column to a requirement property; any column outside 0 to 5 is
        /// ignored.
        /// </summary>
        private static void SetRequirementValue(IPartRequirement requirement, int column, string value)
        {
            // Null becomes empty, and any carriage return left at the end is removed.
            value = value?.TrimEnd('\r') ?? string.Empty;

            switch (column)
            {
                case 0:
                    requirement.Part = value;
                    break;
                case 1:
                    requirement.YearOfManufacture = value;
                    break;
                case 2:
                    requirement.Id = value;
                    break;
                case 3:
                    requirement.Subsupplier = value;
                    break;
                case 4:
                    requirement.SubsupplierRequirements = value;
                    break;
                case 5:
                    // Accepts true or false in any letter case, or 1 and 0. Empty text clears the
                    // flag, and any other text leaves the current value unchanged.
                    if (bool.TryParse(value, out var approved))
                        requirement.Approved = approved;
                    else if (value == "1")
                        requirement.Approved = true;
                    else if (value == "0" || string.IsNullOrEmpty(value))
                        requirement.Approved = false;
                    
                    break;
            }
        }

        void ControlGotFocus(object sender, RoutedEventArgs e)
        {
            // Tracks the row bound to the focused element, or clears the target when the element
            // is not bound to a row; the keyboard focus handler below follows the same rule.
            if (((FrameworkElement)sender).TryGetDataContext<IPartRequirement>(out var requirement))
                lastSelected = requirement;
            else
                lastSelected = null;
        }

        void ControlGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (((FrameworkElement)sender).TryGetDataContext<IPartRequirement>(out var requirement))
                lastSelected = requirement;
            else
                lastSelected = null;
        }

        internal void SetStyle(ICeElementStyle subHeaderStyle)
        {
            // The default-state colours of the given style are applied to the grid background and
            // to every header label.
            var colors = subHeaderStyle.ColorMap.Get(WpfControlState.Default);

            contentGrid.Background = colors.Background.ToBrush();
            var fb = colors.Foreground.ToBrush();
            var bg = colors.Background.ToBrush();

            foreach (var tb in new[] { lbCol0, lbCol1, lbCol2, lbCol3, lbCol4, lbCol5 })
            {
                tb.Background = bg;
                tb.Foreground = fb;
            }
        }
    }
}
