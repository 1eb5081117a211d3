/*
 * Builds a themed, scaled information window that shows a translated message, a translated "don't
 * show again" check box and an OK button that closes the window. The check box state is exposed to
 * callers through ISuspendableInformationWindow, so a suspendable information service can read it
 * after the window closes.
 */
using System.ComponentModel;
using System.Windows;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Risks;

public partial class LanguageChangeInfoWindow
    : Window, ISuspendableInformationWindow
{
    /// <summary>
    /// The parameterless constructor only loads the XAML, so it leaves the window without
    /// translation, theming or an OK button.
    /// </summary>
    public LanguageChangeInfoWindow()
    {
        InitializeComponent();
    }

    public LanguageChangeInfoWindow(
        ITranslator translator,
        TString message)
        : this()
    {
        FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;
        // In design mode only the font is set, because the service lookup and the translator calls
        // below need a running application.
        if (!DesignerProperties.GetIsInDesignMode(this))
        {
            var messageStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MessageBox);
            panel.LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
            tbInfoAboutPLr.Text = message.Translate(translator);
            tbInfoAboutPLr.SetFontAndForeground(messageStyle);
            chkDontShowAgain.Content = translator.Translate("Visa inte detta igen.¤");
            chkDontShowAgain.SetFontAndForegroundToControl(WpfStylist.VisualTheme.GetStyle(CeVisualElement.Label));
            chkDontShowAgain.Margin = new Thickness(24, 16, 24, 24);
            tbInfoAboutPLr.Margin = new Thickness(24, 16, 24, 24);

            // The button is added after the XAML children, so it appears last in the panel.
            CeButton okButton = new("OK¤".ToTranslatable(), translator, (b, e) => Close(), false)
            {
                Width = 120,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 16, 24, 24)
            };
            panel.Children.Add(okButton);
        }
    }

    /// <summary>
    /// An unchecked box and an indeterminate (null) box both read as false.
    /// </summary>
    bool ISuspendableInformationWindow.DontShowAgainChecked => chkDontShowAgain.IsChecked.GetValueOrDefault(false);
}
