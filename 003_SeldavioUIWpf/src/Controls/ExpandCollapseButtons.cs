/*
 * Builds small icon buttons that expand or collapse content, each a Border holding an Image whose
 * colours and bitmap come from a state handler. WpfStateHandlerBase picks a colour pair from the
 * style's colour map according to enabled, mouse-over, pressed and selected, and hands it to a Set
 * callback. WpfProxyStateHandler fans the same calls out to several handlers. Subclasses supply
 * the icon through GetIcon and call RefreshState at the end of their constructors, because the
 * base constructor only wires up the handler and never paints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls
{
    public abstract class ExpandCollapseButtonBase : ContentControl
    {       
        private readonly Border border;
        private readonly Image imageControl;
        private readonly WpfStateHandler wpfStateHandler;
        private readonly ButtonBehaviour buttonBehaviour;

        protected abstract IIcon GetIcon();

        private bool enabled = true;

        protected ExpandCollapseButtonBase(IUITranslator translator, TString toolTip, 
            CeVisualElement elementStyle,
            Action click)
        {
            ICeElementStyle style = WpfStylist.VisualTheme.GetStyle(elementStyle);

            border = new Border
            {
                CornerRadius = new(style.Layout.CornerRadius),              
                Margin = style.Layout.Margin,
                BorderThickness = new(style.Layout.BorderThickness),
                Cursor = System.Windows.Input.Cursors.Hand,
            };          
            if (!toolTip.IsNullOrEmpty())
            {               
                // WPF raises ToolTipOpening only when ToolTip is non-null, so a placeholder is
                // set; the handler then passes the text as translated at the moment the tooltip
                // opens.
                border.ToolTip = new object();
                border.ToolTipOpening += (s, e) => border.SetToolTip(toolTip.Translate(translator));
            }
            // Both limits come from style.MaxWidth, defaulting to 16, and the int cast truncates,
            // so 15.9 becomes 15.
            imageControl = new Image
            {
                Stretch = Stretch.Uniform,
                MaxHeight = (int)(style.MaxWidth ?? 16),
                MaxWidth = (int)(style.MaxWidth ?? 16),
            };

            border.Child = imageControl;
            border.SetMaxMinSize(style);

            Content = border;

            // Each repaint sets the background and regenerates the icon bitmap in the new
            // foreground colour, calling the virtual GetIcon so the subclass decides which image
            // is drawn.
            wpfStateHandler = new(border, style, bp =>
            {
                border.Background = bp.Background.ToBrush();
                imageControl.Source = GetIcon().GetBitmap((int)(style.MaxWidth ?? 16), bp.Foreground);
            });

            buttonBehaviour = new ButtonBehaviour(border, wpfStateHandler, (e) =>
            {
                // Clicks can arrive while disabled; this check drops them.
                if (enabled) click?.Invoke();
            });
        }

        /// <summary>
        /// Repaints with the current pressed state, so the icon and colours refresh without
        /// changing the pressed look.
        /// </summary>
        protected void RefreshState()
        {
            wpfStateHandler.UpdateState(wpfStateHandler.IsPressed);
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                // The handler is touched only on a real change; its Enabled setter repaints.
                if (value != enabled)
                {
                    enabled = value;
                    wpfStateHandler.Enabled = enabled;
                }
            }
        }
    }

    public class ExpandAllButton : ExpandCollapseButtonBase
    {
        public ExpandAllButton(IUITranslator translator, 
            TString toolTip,
            CeVisualElement elementStyle,
            Action click) : base(translator, toolTip, elementStyle, click)
        {
            RefreshState();
        }

        /// <summary>
        /// One icon instance is shared by every ExpandAllButton.
        /// </summary>
        private static readonly IIcon icon = IconResources.GetIcon(IconEnum.DoubleArrowDown);

        protected override IIcon GetIcon()
            => icon;
    }

    public class CollapseAllButton : ExpandCollapseButtonBase
    {
       public CollapseAllButton(IUITranslator translator, 
            TString toolTip,
            CeVisualElement elementStyle,
            Action click) : base(translator, toolTip, elementStyle, click)
        {
            RefreshState();
        }       

        private static readonly IIcon icon = IconResources.GetIcon(IconEnum.DoubleArrowUp);

        protected override IIcon GetIcon()
            => icon;
    }

    public class ExpandCollapseButton : ExpandCollapseButtonBase
    {
        /// <summary>
        /// The icon shows what a click will do: an expanded source gets the collapse icon and a
        /// collapsed one gets the expand icon.
        /// </summary>
        private static readonly IReadOnlyDictionary<ExpandStateEnum, IIcon> changeExpandStateIcons =
            new Dictionary<ExpandStateEnum, IIcon>()
            {
                { ExpandStateEnum.Expanded, IconResources.GetIcon(IconEnum.Collapse)},
                { ExpandStateEnum.Collapsed, IconResources.GetIcon(IconEnum.Expand)},
            };

        private readonly IExpandable source;

        /// <summary>
        /// Only Expanded and Collapsed are mapped; any other ExpandState value has no icon here.
        /// </summary>
        protected override IIcon GetIcon()
            => changeExpandStateIcons[source.ExpandState];
      
        public ExpandCollapseButton(IUITranslator translator, TString toolTip, 
            IExpandable source,
            CeVisualElement elementStyle) : base(translator, toolTip, elementStyle, () => { source.ExpandState = source.ExpandState.Toggle(); })
        {
            // The field must be set before RefreshState runs, since GetIcon reads
            // source.ExpandState.
            this.source = source;           
            // Without this notification the icon changes only on the next repaint, such as a hover
            // or a press.
            if (source is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(IExpandable.ExpandState)) RefreshState();
                };
            }
            RefreshState();
        }
    }

    /// <summary>
    /// Selected is true if any handler is selected, Enabled only if all are enabled, and IsPressed
    /// if any is pressed; setters and UpdateState go to each handler in array order. With no
    /// handlers, Selected and IsPressed are false and Enabled is true.
    /// </summary>
    public sealed class WpfProxyStateHandler : IWpfStateHandler
    {
        private IReadOnlyList<IWpfStateHandler> handlers;

        public WpfProxyStateHandler(params IWpfStateHandler[] handlers)
        {
            this.handlers = handlers;
        }

        public bool Selected
        {
            get => handlers.Any(x => x.Selected);
            set
            {
                foreach (var handler in handlers) handler.Selected = value;
            }
        }

        public bool Enabled
        {
            get => handlers.All(x => x.Enabled);
            set
            {
                foreach (var handler in handlers) handler.Enabled = value;
            }
        }

        public bool IsPressed => handlers.Any(x => x.IsPressed);
        
        public void UpdateState(bool pressed = false)
        {
            foreach (var handler in handlers) handler.UpdateState(pressed);
        }
    }

    public abstract class WpfStateHandlerBase : IWpfStateHandler
    {
        private FrameworkElement element;
        private ICeElementStyle style;

        protected WpfStateHandlerBase(FrameworkElement element, ICeElementStyle style)
        {
            this.element = element;
            this.style = style;
            this.enabled = true;
        }

        protected abstract void Set(ColorPair brushPair);

        private bool selected;
        private bool enabled;

        public bool Selected
        {
            get => selected;
            set
            {
                selected = value;
                // Repaints with the last pressed state, so a selection change during a press keeps
                // the clicked look.
                UpdateState(lastKnownPressedState);
            }
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                UpdateState(lastKnownPressedState);
            }
        }

        private bool lastKnownPressedState;
        public bool IsPressed => lastKnownPressedState;


        /// <summary>
        /// Disabled, from either its own flag or the element's IsEnabled, wins first. Then comes
        /// mouse-over, where pressed beats selected and selected beats hot, then selected, then
        /// default. Pressed counts only while the mouse is over the element: enabled, not over,
        /// pressed and unselected gives Default.
        /// </summary>
        public void UpdateState(bool pressed = false)
        {
            // Stored before painting so that later Selected or Enabled changes reuse it; a call
            // with no argument resets it to false.
            lastKnownPressedState = pressed;

            if (!this.Enabled || !element.IsEnabled)
            {
                Set(style.ColorMap.Get(WpfControlState.Disabled));
            }
            else if (element.IsMouseOver)
            {
                if (pressed)
                {
                    Set(style.ColorMap.Get(WpfControlState.Clicked));
                }
                else if (Selected)
                {
                    Set(style.ColorMap.Get(WpfControlState.HotAndSelected));
                }
                else
                {
                    Set(style.ColorMap.Get(WpfControlState.Hot));
                }

            }
            else if (Selected)
            {
                Set(style.ColorMap.Get(WpfControlState.Selected));
            }
            else
            {
                Set(style.ColorMap.Get(WpfControlState.Default));
            }
        }
    }

    /// <summary>
    /// Forwards the chosen colour pair to a delegate, so each control decides which of its parts to
    /// recolour.
    /// </summary>
    public class WpfStateHandler : WpfStateHandlerBase
    {
        private readonly Action<ColorPair> setbrushPair;             

        public WpfStateHandler(FrameworkElement element, ICeElementStyle style, Action<ColorPair> setState) : base(element, style)
        {           
            setbrushPair = setState;
        }

        protected override void Set(ColorPair brushPair) => setbrushPair(brushPair);
    }
}
