/*
 * Shows each user data link's title as its menu item header; loading and click handling come from
 * the base service.
 */
using System.Windows.Controls;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio;

[AutoRegister]
public sealed class WpfContextMenuLinkService : WpfContextMenuServiceBase<UserDataLink>
{
   protected override void FormatMenuItem(MenuItem menuItem, UserDataLink data)
   {
      menuItem.Header = data.Title;
   }
}
