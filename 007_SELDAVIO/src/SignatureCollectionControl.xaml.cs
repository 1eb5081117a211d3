using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;

namespace Seldavio
{
    /// <summary>
    /// Signaturförtydliganden i huvuddatan: en rad per signatur (initialer och hela namnet).
    /// </summary>
    public partial class SignatureCollectionControl : UserControl
    {
        private ISignatureInfo lastSelected = null;

        /// <summary>
        /// In the designer the translator is never resolved, so the column headers keep their XAML
        /// text.
        /// </summary>
        public SignatureCollectionControl()
        {
            InitializeComponent();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                UpdateLanguage();
            }
        }

        public void UpdateLanguage()
        {
            var ts = SeldavioServices.Get<IUITranslator>();

            lbCol0.Text = ts.Translate("Initialer¤");
            lbCol1.Text = ts.Translate("Hela namnet¤");
        }

        /// <summary>
        /// The new row becomes the remove target at once, so pressing Remove right after Add
        /// deletes it.
        /// </summary>
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.TryGetCollectionDataContext<ISignatureInfo>(out var rows))
            {
                lastSelected = rows.New();
                rows.Add(lastSelected);
            }
        }

        /// <summary>
        /// Only the row last added or focused is removed. Clearing it afterwards makes a second
        /// click do nothing until another row is added or focused.
        /// </summary>
        private void btRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lastSelected != null && this.TryGetCollectionDataContext<ISignatureInfo>(out var rows))
            {
                rows.Remove(lastSelected);
                lastSelected = null;
            }
        }

        /// <summary>
        /// Focusing any control inside a row makes that row's ISignatureInfo the remove target.
        /// </summary>
        private void ControlGotFocus(object sender, RoutedEventArgs e)
        {
            ((FrameworkElement)sender).TryGetDataContext<ISignatureInfo>(out lastSelected);
        }
    }
}
