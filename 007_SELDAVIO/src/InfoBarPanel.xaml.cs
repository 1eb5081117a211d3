/*
 * Shows license notices on the information bar: a trial notice, and a limited-mode notice whose
 * caption is built from translated texts that depend on the license check state.
 */
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;

using System.Windows.Controls;

namespace Seldavio
{
    public partial class InfoBarPanel : UserControl
    {
        public InfoBarPanel()
        {
            // Both notices stay hidden until Update is first called.
            InitializeComponent();
            btLimitedModeNotice.Visibility = System.Windows.Visibility.Collapsed;
            btTrialModeNotice.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Um neue Lizenzdaten anzuzeigen.
        /// </summary>
        public void Update(LicenseCheckState state)
        {
            // The message starts as the base limited-mode text; in the grace-period case it is
            // replaced outright, and in the failure cases a reason is appended after a space.
            var translator = SeldavioServices.Get<IUITranslator>();

            var message = translator.Translate("SELDAVIO arbetar i begränsat läge.¤");

            // Update can only make the trial notice visible; it never collapses it again.
            if (state.OnboardedTo == "trial")
            {
                btTrialModeNotice.Visibility = System.Windows.Visibility.Visible;
                btTrialModeNotice.SetCaption(
                    translator.Translate("SELDAVIO körs i utvärderingsläge, viss funktionalitet är begränsad. För fullständig funktionalitet kontakta Seldavio.¤"));
            }

            // Only the first matching branch applies, checked in this order: license ok, expired,
            // offline expired, locked, invalid.
            if (state.LicenseOk())
            {
                if (!state.GraceDaysLeft.HasValue)
                {
                    // license check was ok and no grace period => normal mode, no notice shown
                    btLimitedModeNotice.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    btLimitedModeNotice.Visibility = System.Windows.Visibility.Visible;
                    // With 5 grace days left, the placeholder xx in the translated text becomes 5.
                    message = translator.Translate("OBS! Var god anslut datorn till internet inom xx dagar för kontroll av licensens giltighet.¤").Replace("xx", state.GraceDaysLeft.Value.ToString());
                }
            }
            else if (state.LicenseExpired())
            {
                btLimitedModeNotice.Visibility = System.Windows.Visibility.Visible;

                message += " " + translator.Translate("Provperioden har löpt ut. Var god beställ en fullversion av SELDAVIO för att fortsätta använda programmet.¤");
            }
            else if (state.LicenseOfflineExpired())
            {
                btLimitedModeNotice.Visibility = System.Windows.Visibility.Visible;

                message += " " + translator.Translate("Var god anslut datorn till internet för att licensvalidering. Licensen har passerat tidsgräns för offlineläge.¤");
            }
            else if (state.LicenseLocked())
            {
                btLimitedModeNotice.Visibility = System.Windows.Visibility.Visible;

                message += " " + translator.Translate("Licensen har låsts. Kontakta SELDAVIO-support.¤");
            }
            else if (state.LicenseInvalid())
            {
                btLimitedModeNotice.Visibility = System.Windows.Visibility.Visible;

                message += " " + translator.Translate("SELDAVIO arbetar i begränsat läge eftersom ingen giltig licens har hittats¤");
            }
            // The caption is set in every case, even when the notice is collapsed; if no branch
            // matched, the visibility stays as it was and the caption is the base text.
            btLimitedModeNotice.SetCaption(message);
        }
    }
}
