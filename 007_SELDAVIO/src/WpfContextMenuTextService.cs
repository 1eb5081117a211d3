/*
 * Formats text elements as menu items that stay open when clicked and marks common entries with a
 * small orange dot icon. Building the menu and handling clicks come from the base service.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio;

[AutoRegister]
public sealed class WpfContextMenuTextService : WpfContextMenuServiceBase<ContextMenuTextElement>
{
   protected override void FormatMenuItem(MenuItem menuItem, ContextMenuTextElement data)
   {
      menuItem.Header = data.Text;
      menuItem.StaysOpenOnClick = true;

      if (data.IsCommon)
      {
         menuItem.Icon = new Ellipse
         {
            Fill = Brushes.Orange,
            Width = 7,
            Height = 7,
         };
      }
   }
}
