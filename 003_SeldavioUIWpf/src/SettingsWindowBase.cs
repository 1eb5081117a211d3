/*
 * Builds a fixed-size, non-resizable settings dialog whose size and content are scaled by the
 * transform from the registered scale service. The layout is a two-column settings grid above a
 * right-aligned row holding the OK and Cancel buttons. Derived classes fill the grid row by row
 * through AddControl and implement OnOk, which the OK button calls, while Cancel closes the
 * window. Label, combo and toggle styles are read from the current visual theme once, at
 * construction.
 */
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Themes;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf
{
    public abstract class SettingsWindowBase : Window
    {
        protected readonly Grid settingsGrid;
        protected readonly Grid mainGrid;
        protected readonly WrapPanel buttonsPanel;
        protected readonly CeButton btDone;
        protected readonly CeButton btCancel;
        protected readonly IUITranslator translator;
        protected readonly ICeElementStyle labelStyle;
        protected readonly ICeElementStyle comboStyle;
        protected readonly ICeElementStyle toggleStyle;

        protected SettingsWindowBase(IUITranslator translator)
        {
            labelStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.Label);
            comboStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.ComboBox);
            toggleStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton);
            var transform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Min and Max are set to the same value, which together with NoResize fixes the size;
            // for example, ScaleY 1.5 gives a height of 680 × 1.5 = 1020.
            MinHeight = 680 * transform.ScaleY;
            MaxHeight = 680 * transform.ScaleY;
            MinWidth = 580 * transform.ScaleX;
            MaxWidth = 580 * transform.ScaleX;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Background = labelStyle.ColorMap.Get(WpfControlState.Default).Background.ToBrush();
            // The layout transform scales the content by the same factors as the window, so the
            // unscaled margins and sizes used below still fit.
            mainGrid = new Grid
            {
                LayoutTransform = transform,
                Margin = new(24, 24, 24, 12)
            };
            mainGrid.ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Star) });
            // Row 0 is star-sized and takes all height the button row leaves free; row 1 sizes
            // itself to the buttons.
            mainGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Auto) });
            settingsGrid = mainGrid.AddElement(new Grid(), 0, 0);
            settingsGrid.ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Star) });
            // The label column gets one third of the width and the control column two thirds.
            settingsGrid.ColumnDefinitions.Add(new() { Width = new(2, GridUnitType.Star) });
            buttonsPanel = mainGrid.AddElement(new WrapPanel(), 0, 1);
            buttonsPanel.HorizontalAlignment = HorizontalAlignment.Right;
            btCancel = new("Avbryt¤".ToTranslatable(), translator, (b, a) => Close(), false);
            btDone = new("OK¤".ToTranslatable(), translator, (b, a) => OnOk(), false);
            foreach (var button in new[] { btCancel, btDone })
            {
                button.Margin = new Thickness(18, 30, 10, 12);
                button.MinWidth = 100;
                button.VerticalAlignment = VerticalAlignment.Bottom;
            }
            // Done is added before Cancel, so in the right-aligned wrap panel OK appears to the
            // left of Cancel.
            buttonsPanel.Children.Add(btDone);
            buttonsPanel.Children.Add(btCancel);
            Content = mainGrid;
            // AddControl translates labels through this field.
            this.translator = translator;
        }

        /// <summary>
        /// Each call appends one auto-height row with the translated label in column 0 and the
        /// control in column 1, both given the same margin so they line up.
        /// </summary>
        protected void AddControl(string label, FrameworkElement control, float topMargin = 8)
        {
            settingsGrid.RowDefinitions.Add(new() { Height = new(1, GridUnitType.Auto) });
            // The new row's index is Count - 1 after the row is added; for example, the third call
            // places its label and control in row 2.
            var l = settingsGrid.AddElement(new CeTextBlock(CeVisualElement.Label, translator.Translate(label)), 0, settingsGrid.RowDefinitions.Count - 1);
            l.SetFontAndForeground(labelStyle);
            l.VerticalAlignment = VerticalAlignment.Center;
            settingsGrid.AddElement(control, 1, settingsGrid.RowDefinitions.Count - 1);
            var margin = new Thickness(6, topMargin, 6, 4);
            control.Margin = margin;
            l.Margin = margin;
        }

        /// <summary>
        /// Called by the OK button; the base class does not close the window, so the override
        /// decides whether and when to close.
        /// </summary>
        protected abstract void OnOk();
    }
}
