/*
 * Builds a themed, clickable button whose caption is a translated, upper-cased string, optionally
 * followed by a thin separator line and a small drop-down triangle. Colors come from two theme
 * styles. A proxy state handler combines one handler that paints the background from the button
 * style with one that paints the caption, line and arrow from the caption style. The
 * ButtonBehaviour created last wires input to that state handler and invokes the caller's
 * callback. Enabled and IsDefaultButton forward to the state handler, and UpdateLanguage
 * re-translates the caption.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls;

public sealed class CeButton : Border, ITranslatableContent
{
    private readonly TextBlock caption;
    private readonly WpfProxyStateHandler stateHandler;
    private readonly ITranslator translator;
    private readonly ButtonBehaviour buttonBehaviour;

    private TString text = TString.Empty;
    private bool enabled = true;
    private bool isDefaultButton = false;
    public CeButton(TString text, ITranslator translator, Action<CeButton, RoutedEventArgs> callback, bool showDropDownArrow = false)
    {
        this.text = text;
        this.translator = translator;
        Cursor = Cursors.Hand;
        var buttonStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.Button);
        CornerRadius = new CornerRadius(buttonStyle.Layout.CornerRadius);
        Margin = buttonStyle.Layout.Margin;
        BorderBrush = buttonStyle.Layout.BorderBrush;
        this.SetMaxMinSize(buttonStyle);
        BorderThickness = new Thickness(buttonStyle.Layout.BorderThickness);

        var captionStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.ButtonCaption);
        this.caption = new TextBlock()
            .SetFontAndForeground(captionStyle);
        caption.HorizontalAlignment = HorizontalAlignment.Center;
        caption.VerticalAlignment = VerticalAlignment.Center;
        caption.Background = Brushes.Transparent;
        // These stay null when no arrow is requested, and the foreground callback below checks for
        // null so the same code serves both layouts.
        System.Windows.Shapes.Rectangle? thinLine = null;
        System.Windows.Shapes.Path? downArrow = null;

        if (showDropDownArrow)
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            thinLine = new System.Windows.Shapes.Rectangle
            {
                Width = 1,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new Thickness(2, 0, 2, 0)
            };
            downArrow = new System.Windows.Shapes.Path
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(6, 2, 2, 2),
                Data = System.Windows.Media.Geometry.Parse("M 0,3 L 6,3 L 3,6")
            };
            stackPanel.Add(caption);
            stackPanel.Add(thinLine);
            stackPanel.Add(downArrow);
            Child = stackPanel;
        }
        else
        {
            Child = caption;
        }

        stateHandler = new WpfProxyStateHandler(
            new WpfStateHandler(this, buttonStyle, bp =>
            {
                Background = bp.Background.ToBrush();
            }),
            new WpfStateHandler(this, captionStyle, bp =>
            {
                var foreground = bp.Foreground.ToBrush();
                caption.Foreground = foreground;
                if (thinLine != null)
                {
                    thinLine.Fill = foreground;
                }
                if (downArrow != null)
                {
                    downArrow.Fill = foreground;
                    downArrow.Stroke = foreground;
                } 
            })
            );
        // Applies the colors once at construction instead of waiting for the first state change.
        stateHandler.UpdateState();

        buttonBehaviour = new ButtonBehaviour(
            this,
            stateHandler,
            e =>
            {
                // A null callback is tolerated here.
                callback?.Invoke(this, e);
            },
            null,
            null);

        UpdateText();
    }

    public TString Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
            UpdateText();
        }
    }

    /// <summary>
    /// A null text, whether passed to the constructor or set through Text, is replaced by
    /// TString.Empty, so the getter never returns null afterwards.
    /// </summary>
    private void UpdateText()
    {
        if (text == null)
            text = TString.Empty;

        caption.Text = text.Translate(translator).ToUpper();
    }

    public bool Enabled
    {
        get { return enabled; }

        set
        {
            // Only a real change is forwarded, so setting the same value again does not touch the
            // state handler.
            if (value != enabled)
            {
                enabled = value;
                stateHandler.Enabled = enabled;
            }
        }
    }

    public bool IsDefaultButton
    {
        get { return isDefaultButton; }

        set
        {
            if (value != isDefaultButton)
            {
                isDefaultButton = value;
                // The default button is shown through the state handler's Selected state.
                stateHandler.Selected = isDefaultButton;
            }
        }
    }

    public void UpdateLanguage()
    {
        UpdateText();
    }
}
