/*
 * Draws an on/off switch as an 18-pixel-high rounded track with a round knob that sits left when
 * off and right when on. Clicks, through ButtonBehaviour, flip IsChecked. Each real change updates
 * colours and knob position, then calls the controller. The record implementation forwards the new
 * value to a callback.
 */
using System;
using System.Windows.Controls;
using Seldavio.UI.Wpf.Themes;
using System.Windows;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Tooltip and translator are carried as record members; the callback gets only the new checked
    /// value, not the sender, and a null callback is skipped.
    /// </summary>
    public sealed record CeToggleButtonController(Toolbox.TString ToolTip, Seldavio.Globalization.ITranslator Translator, Action<bool> Callback) : ICeToggleButtonController
    {
        void ICeToggleButtonController.StateChangeCallback(FrameworkElement sender, bool isChecked)
        {
            Callback?.Invoke(isChecked);
        }
    }

    public sealed class CeToggleButton : Border
    {
        private readonly ICeToggleButtonController controller;
        private bool isChecked;

        private readonly WpfStateHandler stateHandler;
        private readonly Border innerBorder;
        private readonly ButtonBehaviour buttonBehaviour;

        public CeToggleButton(ICeToggleButtonController controller, ICeElementStyle style, bool isChecked)
        {
            // A radius of half the 18-pixel height makes the track ends fully round. The 14-pixel
            // knob with radius 7 is a circle, and its 2-pixel margin centres it vertically (18 -
            // 14 = 4).
            CornerRadius = new CornerRadius(9);

            this.SetExactSize(32, 18);

            innerBorder = new Border
            {
                CornerRadius = new CornerRadius(7),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(2),
            };
            innerBorder.SetExactSize(14, 14);

            // The track takes the state's background colour and the knob its foreground.
            stateHandler = new WpfStateHandler(this, style,
                cp =>
                {
                    Background = cp.Background.ToBrush();
                    innerBorder.Background = cp.Foreground.ToBrush();
                });
            Child = innerBorder;
            this.controller = controller;
            this.isChecked = isChecked;
            // The constructor sets the field directly, so the initial value is painted without
            // calling the controller.
            UpdateState();


            buttonBehaviour = new ButtonBehaviour(this, stateHandler, (e) => { IsChecked = !IsChecked; });
        }

        void UpdateState()
        {
            // The checked flag is handed to the handler as Selected, then the state is re-applied
            // keeping the current pressed flag.
            stateHandler.Selected = isChecked;
            stateHandler.UpdateState(stateHandler.IsPressed);
            innerBorder.HorizontalAlignment = isChecked ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                // Assigning the same value does nothing, so the controller is called only on a
                // real change, after the visuals are updated.
                if (isChecked != value)
                {
                    isChecked = value;
                    UpdateState();
                    controller.StateChangeCallback(this, isChecked);
                }
            }
        }
    }
}
