/*
 * Re-raises the inner button's click as this control's own Click event, with the control itself as
 * sender.
 */
using System.Windows;
using System.Windows.Controls;

namespace Seldavio
{
    public partial class CircleButtonInsert : UserControl
    {
        public CircleButtonInsert()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler Click;
        private void onButtonClick(object sender, RoutedEventArgs e)
        {
            Click?.Invoke(this, e);

        }
    }
}
