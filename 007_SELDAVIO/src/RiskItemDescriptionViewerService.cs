/*
 * Supplies HelpWindowBase with a factory and an updater for a resizable tool window that shows a
 * risk item's number, translated name and translated description. The window is built by
 * CreateWindow and filled by UpdateWindow, both overrides of HelpWindowBase. The public interface
 * forwards Close to CloseWindowIfOpen and Update to the base class Update.
 */
using System.Windows;
using System.Windows.Controls;
using Seldavio.UI.Wpf;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Themes;
using System.Windows.Media;
using Seldavio.Services;
using Seldavio.Toolbox;

namespace Seldavio
{
    [AutoRegister]
    public sealed class RiskItemDescriptionViewerService : HelpWindowBase<Window, ISchemaRiskItem>, IRiskItemDescriptionViewerService
    {
        private readonly IC<IUITranslator> Translator;

        public RiskItemDescriptionViewerService(
            IC<IUITranslator> translator,
            IC<IUserHostVariableService> userHostVariableService,
            IC<IDispatcher> dispatcher,
            IWpfApplicationActivationService wpfApplicationActivationService)
            : base(userHostVariableService, dispatcher, wpfApplicationActivationService)
        {
            this.Translator = translator;
        }

        /// <summary>
        /// The data argument is not used here; the new window starts empty and gets its title and
        /// text through UpdateWindow.
        /// </summary>
        protected override Window CreateWindow(ISchemaRiskItem data)
        {
            var window = new DescriptionViewerWindow(Translator.Instance);
            return window;
        }

        protected override void UpdateWindow(Window window, ISchemaRiskItem data)
        {
            // A window of any other type is left unchanged.
            if (window is DescriptionViewerWindow w)
                w.Update(data);
        }

        IDeferred<ZenonEmpty> IRiskItemDescriptionViewerService.Close()
        {
            return CloseWindowIfOpen();
        }

        void IRiskItemDescriptionViewerService.Update(ISchemaRiskItem riskItem)
        {
            this.Update(riskItem);
        }

        /// <summary>
        /// Builds its visual tree once in the constructor: a themed Border holds a ScrollViewer,
        /// which holds a wrapping TextBlock. The Border is scaled by the shared scale transform.
        /// </summary>
        private sealed class DescriptionViewerWindow : Window
        {
            private readonly TextBlock textBlock;
            private readonly IUITranslator translator;

            public DescriptionViewerWindow(IUITranslator translator)
            {
                textBlock = new TextBlock()
                {
                    TextWrapping = TextWrapping.Wrap,
                    Padding = new Thickness(10),
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                };

                Border bg = new Border()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                };

                ScrollViewer scroll = new ScrollViewer()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                };

                // The TextBlock width follows the viewer's actual width minus 28, so wrapping
                // stays inside the visible area; a 600-wide viewer gives a 572-wide text block.
                // The horizontal scrollbar is hidden, so long lines wrap rather than scroll.
                scroll.SizeChanged += (s, e) =>
                {
                    textBlock.Width = scroll.ActualWidth - 28;
                };

                // Font, foreground and background all come from the theme's risk item editor
                // style, with the background taken from its default control state.
                ICeElementStyle titleStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RiskItemEditor);
                textBlock.SetFontAndForeground(titleStyle);
                bg.Background = titleStyle.ColorMap.Get(WpfControlState.Default).Background.ToBrush();
                MinHeight = 150.0;
                MinWidth = 400.0;
                Height = 500;
                Width = 600;
                WindowStyle = WindowStyle.ToolWindow;
                Content = bg;
                bg.LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
                bg.Child = scroll;
                scroll.Content = textBlock;
                this.translator = translator;
            }

            public void Update(ISchemaRiskItem data)
            {
                // A risk item numbered 12 and named Fire gives the title "12 Fire", with the name
                // run through the translator.
                this.Title = $"{data.Number} {data.Name.Translate(translator)}";
                textBlock.Text = data.Description.Translate(translator);
            }
        }
    }
}
