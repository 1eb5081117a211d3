/*
 * Mutable holder for a license key string, which starts empty.
 */
using System.Windows.Controls;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio
{
    public sealed class LicenseKeyActivation 
    {
        public string LicenseKey { get; set; } = string.Empty;
    }
}
