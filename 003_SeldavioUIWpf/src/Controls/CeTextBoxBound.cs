/*
 * Creates a styled text box whose Text is two-way bound to a named property of a given data
 * object, which becomes its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CeVisual = Seldavio.UI.Wpf.Themes.CeVisualElement;
using ST = System.ComponentModel;

namespace Seldavio.UI.Wpf.Controls
{
    public sealed class CeTextBoxBound : CeTextBoxWithStyle
    {
        public CeTextBoxBound(CeVisual element, bool multiline, object dataSource, string propertyName) : base(element, multiline)
        {
            SetBinding(TextProperty, new Binding()
            {
                Path = new PropertyPath(propertyName),
                Mode = BindingMode.TwoWay
            });
            // Setting DataContext after the binding works because the relative path resolves
            // whenever the context changes. With no explicit trigger, TextBox.Text writes back to
            // the source when focus leaves.
            this.DataContext = dataSource;
        }
    }


    

}
