/*
 * Exposes a product as a combo item: Code becomes Key and Name becomes Text, with no icon and
 * never disabled.
 */
using Seldavio.UI.Wpf.Controls;
using System.Windows.Media.Imaging;

namespace Seldavio
{
    public sealed record Product(string Name, string Code) : IComboItem
    {
        public string Key => this.Code;

        public string Text => this.Name;

        public BitmapSource? Icon => default;

        public bool IsDisabled => false;
    }
}
