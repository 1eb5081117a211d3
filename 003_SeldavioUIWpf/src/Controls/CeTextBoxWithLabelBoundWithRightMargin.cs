/*
 * Adds to the same two-way binding of the inner text box an adjustable extra right margin on that
 * box, applied on top of the margin the theme gave it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Seldavio.UI.Wpf.Controls
{
    public sealed class CeTextBoxWithLabelBoundWithRightMargin : CeTextBoxWithLabel
    {
        private Thickness defaultMargin;
        private double _extraRightMargin;

        public CeTextBoxWithLabelBoundWithRightMargin(Toolbox.TString label, Seldavio.Globalization.ITranslator translator,
            bool multiline, object dataSource, string propertyName,
            IImagePasteTarget imagePasteTarget = null, UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.Default)
            : base(label, translator, multiline, imagePasteTarget)
        {
            innerTextbox.DataContext = dataSource;
            innerTextbox.SetBinding(TextBox.TextProperty, new Binding()
            {
                Path = new PropertyPath(propertyName),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = updateSourceTrigger,
            });
            // The theme margin is captured after the base constructor has applied it, so the extra
            // margin is always added to this base and never accumulates.
            defaultMargin = innerTextbox.Margin;
        }

        /// <summary>
        /// Replaces only the right margin. Example: with a base right margin of 4, setting 20 gives
        /// 24, and setting 10 afterwards gives 14, not 34.
        /// </summary>
        public double ExtraRightMargin
        {
            get => _extraRightMargin;
            set
            {
                _extraRightMargin = value;
                innerTextbox.Margin = new Thickness(defaultMargin.Left, defaultMargin.Top, defaultMargin.Right + _extraRightMargin, defaultMargin.Bottom);
            }
        }
    }
}
