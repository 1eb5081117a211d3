/*
 * Extends the labelled text field by binding its inner text box two-way to a named property of a
 * data object. The caller chooses when edits are written back.
 */
using Seldavio.Globalization;
using Seldavio.Toolbox;
using System.Windows.Controls;
using System.Windows;
using Wpf = Seldavio.UI.Wpf;
using System.Windows.Data;
using Seldavio.UI.Wpf.Themes;


namespace Seldavio.UI.Wpf.Controls
{
    public sealed class CeTextBoxWithLabelBound : CeTextBoxWithLabel
    {

        public CeTextBoxWithLabelBound(TString label, Seldavio.Globalization.ITranslator translator,
            bool multiline, object dataSource, string propertyName,
            IImagePasteTarget imagePasteTarget = null, UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.Default)
            : base(label, translator, multiline, imagePasteTarget)
        {
            // Only the inner box gets the DataContext, so the binding resolves against dataSource
            // and the outer control's own context is untouched. UpdateSourceTrigger.Default means
            // TextBox.Text's default, writing back on lost focus; PropertyChanged writes on every
            // keystroke.
            innerTextbox.DataContext = dataSource;
            innerTextbox.SetBinding(TextBox.TextProperty, new Binding() 
            {
                Path = new PropertyPath(propertyName),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = updateSourceTrigger
            });
        }
    }
}
