/*
 * Supplies a context menu source that lists the links held by the legacy user data container's
 * local reader. Each GetAllLinksSource call goes through the IC wrapper's Instance and asks for a
 * local reader, and the returned source wraps that reader.
 */
using System.Collections.Generic;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio;

[AutoRegister]
public sealed class LegacyContextMenuLinkSource : IContextMenuLinkSourceFactory
{
   private IC<ILegacyUserDataContainer> userDataContainer;

   public LegacyContextMenuLinkSource(IC<ILegacyUserDataContainer> userDataContainer)
   {
      this.userDataContainer = userDataContainer;
   }

   IWpfContextMenuSource<UserDataLink> IContextMenuLinkSourceFactory.GetAllLinksSource()
   {
      return new Source(userDataContainer.Instance.GetLocalReader());
   }

   private sealed class Source: IWpfContextMenuSource<UserDataLink>
   {
      private IUserDataReader userDataReader;

      public Source(IUserDataReader userDataReader)
      {
         this.userDataReader = userDataReader;
      }

      /// <summary>
      /// AllLinks is read again each time the menu asks for items; nothing is cached in this class.
      /// </summary>
      IReadOnlyList<UserDataLink> IWpfContextMenuSource<UserDataLink>.GetMenuItems() => userDataReader.AllLinks;
   }
}
