/*
 * Declares two data shapes for signup. The first is an immutable positional record of trial
 * contact details, including country and signup source. The second is a mutable viewer activation
 * form whose country code, phone prefix and product start with preset values.
 */
using System.Windows;
using System.Windows.Controls;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;
using Seldavio.Onboarding;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Themes;
using Application = System.Windows.Application;
using StackPanel = System.Windows.Controls.StackPanel;

#nullable enable
namespace Seldavio
{
    public sealed record TrialActivationDTO(string LastName, string FirstName, string Email, string Phone, string CompanyName, string Country, string Source);

    /// <summary>
    /// RegisterControl holds one instance of this as ViewerActivationState. The string properties
    /// without initializers stay null until they are set.
    /// </summary>
    public sealed class ViewerActivation
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Company { get; set; }
        public string CountryCode { get; set; } = "SE";
        public string CountryCodePhone{ get; set; } = "+46";
        public string Product { get; set; } = "Website Viewer download";
    }

}
