/*
 * Information bar that the user can dismiss, showing a message bound through InfoText and a number
 * of days; once closed it stays hidden for ShowIfNotDismissed and reports the close through
 * InfoBarClosed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Seldavio
{
    /// <summary>
    /// Interaction logic for LicenseInfoBarControl.xaml
    /// </summary>
    public partial class LicenseInfoBarControl : UserControl
    {
        #region Members
        public delegate void InfoBarClosedEvent(LicenseInfoBarControl sender);
        /// <summary>
        /// Called with this control after the close button has hidden it.
        /// </summary>
        public InfoBarClosedEvent InfoBarClosed { get; set; }
        /// <summary>
        /// Set only by the close button; once true, ShowIfNotDismissed no longer shows the bar.
        /// </summary>
        public bool isDismissed;
        #endregion

        #region DependencyProperties
        /// <summary>
        /// Registered as an attached property with a change callback; the callback forwards only
        /// when the target is a LicenseInfoBarControl.
        /// </summary>
        public static readonly DependencyProperty InfoTextProperty =
            DependencyProperty.RegisterAttached(
                "InfoText",
                typeof(string),
                typeof(LicenseInfoBarControl),
                new PropertyMetadata(null, OnInfoTextChanged));
        public string InfoText
        {
            get { return (string)GetValue(InfoTextProperty); }
            set { SetValue(InfoTextProperty, value); }
        }

        /// <summary>
        /// React on changes in dependency property InfoText
        /// </summary>
        private static void OnInfoTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as LicenseInfoBarControl;
            if (control != null)
            {
                control.OnInfoTextChanged();
            }
        }
        #endregion

        protected void OnInfoTextChanged()
        {
            // A null InfoText leaves the previously shown text in place.
            if (InfoText != null)
            {
                tbMessage.Text = InfoText;
            }
        }

        public LicenseInfoBarControl()
        {
            InitializeComponent();
        }

        public void ShowIfNotDismissed()
        {
            if (!isDismissed)
                this.Visibility = System.Windows.Visibility.Visible;
        }

        public void SetNumDaysLeft(int days)
        {
            numDaysLeft.Text = days.ToString();
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            // The bar is hidden and marked dismissed before listeners are notified, so a listener
            // already sees the final state.
            this.Visibility = System.Windows.Visibility.Collapsed;
            isDismissed = true;
            if (InfoBarClosed != null)
                InfoBarClosed(this);
        }
    }
}
