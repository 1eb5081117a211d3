/*
 * Adapts a country code and name to IComboItem: the code becomes Key and the name becomes Text,
 * with no icon and never disabled.
 */
using System.Windows.Media.Imaging;
using Seldavio.UI.Wpf.Controls;
using Seldavio.Toolbox;

namespace Seldavio
{
    public sealed class Country : IComboItem
    {
        private string key;
        private string name;

        public Country(string name, string countryCode)
        {
            this.name = name;
            this.key = countryCode;
        }

        public string Key => this.key;
        public string Text => this.name;
        public BitmapSource? Icon => default;
        public bool IsDisabled => false;
    }
}
