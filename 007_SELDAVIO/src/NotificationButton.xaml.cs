/*
 * Shows a caption in a user control and turns the first occurrence of a fixed host name in the
 * text into a clickable hyperlink. SetCaption rebuilds the text block's inlines on each call. The
 * link's navigation handler launches the URI through the operating system shell and marks the
 * event handled.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace Seldavio
{
    public partial class NotificationButton : UserControl
    {
        public NotificationButton()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (sender is Hyperlink hlink)
            {
                // Starting the URI string as a process lets the shell open it with the default
                // handler for the link.
                Process.Start(hlink.NavigateUri.ToString());

                e.Handled = true;
            }
        }

        public void SetCaption(string text)
        {
            int index = text.IndexOf("www.docsuite.example");
            if (index >= 0)
            {
                var hlink = new Hyperlink(new Run("www.docsuite.example"))
                {
                    NavigateUri = new System.Uri("http://www.docsuite.example")
                };
                hlink.RequestNavigate += Hyperlink_RequestNavigate;
                // Clearing Text first removes the inlines from any earlier caption, so the three
                // new parts replace that content instead of being appended to it.
                tbCaption.Text = string.Empty;
                tbCaption.Inlines.Add(new Run(text.Substring(0, index)));
                tbCaption.Inlines.Add(hlink);
                // Only the first occurrence becomes a link; any later occurrence stays inside this
                // trailing plain run.
                tbCaption.Inlines.Add(new Run(text.Substring(index + "www.docsuite.example".Length)));
            }
            else
            {
                tbCaption.Text = text;
            }
        }
    }
}
