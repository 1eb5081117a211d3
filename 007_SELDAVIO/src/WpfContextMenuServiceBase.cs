/*
 * Attaches a WPF context menu to an element and refills it from a source each time it opens.
 * AttatchContextMenu sets a scaled, empty menu on the element and hooks ContextMenuOpening to
 * Load. Load clears the items and adds one entry per source item. Separator items become a
 * Separator. Any other item becomes a styled MenuItem that subclasses format, and clicking it runs
 * the callback. The returned handle can also load and open the menu, or close it, on demand.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.UserFunctions;

namespace Seldavio;

public abstract class WpfContextMenuServiceBase<T> : IWpfContextMenuService<T>
   where T : IWpfContextMenuItem
{
   IWpfContextMenu IWpfContextMenuService<T>.AttatchContextMenu(FrameworkElement element, IWpfContextMenuSource<T> source, IContextMenuActionCallback<T> callback)
   {
      // Any context menu already set on the element is replaced.
      element.ContextMenu = new ContextMenu
      {
         LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform()
      };

      WpfContextMenu menu = new WpfContextMenu(this, element, source, callback);

      // Items are rebuilt on every opening, so changes in the source appear the next time the menu
      // opens.
      element.ContextMenuOpening += (s, e) => menu.Load();

      return menu;
   }

   protected abstract void FormatMenuItem(MenuItem menuItem, T data);

   private void AddContextMenuItem(ContextMenu menu, T item, FrameworkElement frameworkElement, IContextMenuActionCallback<T> callback)
   {
      if (item.IsSeparator)
      {
         menu.Items.Add(new Separator());
         return;
      }

      MenuItem menuItem = new MenuItem().SetStyle();

      menuItem.Click += (sender, e) =>
      {
         // The callback gets the element, menu, clicked item and data. When CloseOnClick is false
         // the menu stays open, which matches StaysOpenOnClick set by the text service.
         callback.Execute(new ContextMenuCallbackData<T>(frameworkElement, menu, menuItem, item));

         if (callback.CloseOnClick)
         {
            menu.IsOpen = false;
         }
      };

      FormatMenuItem(menuItem, item);
      menu.Items.Add(menuItem);
   }

   private sealed class WpfContextMenu : IWpfContextMenu
   {
      private WpfContextMenuServiceBase<T> parent;
      private FrameworkElement element;
      private IWpfContextMenuSource<T> source;
      private IContextMenuActionCallback<T> callback;

      public WpfContextMenu(
         WpfContextMenuServiceBase<T> parent,
         FrameworkElement element,
         IWpfContextMenuSource<T> source,
         IContextMenuActionCallback<T> callback
      )
      {
         this.parent = parent;
         this.element = element;
         this.source = source;
         this.callback = callback;
      }

      public void Load()
      {
         IReadOnlyList<T> list = source.GetMenuItems();
         // Clearing first stops entries from piling up across openings. The null-forgiving
         // operator relies on AttatchContextMenu having set ContextMenu.
         element.ContextMenu!.Items.Clear();

         // A list with no items leaves the menu empty.
         if (!list.IsNullOrEmpty())
         {
            foreach (T item in list)
            {
               parent.AddContextMenuItem(element.ContextMenu!, item, element, callback);
            }
         }
      }

      public void ForceOpen()
      {
         // Loads first because setting IsOpen in code does not raise the element's
         // ContextMenuOpening event that would otherwise fill the menu.
         Load();
         element.ContextMenu!.IsOpen = true;
      }

      public void ForceClose()
      {
         element.ContextMenu!.IsOpen = false;
      }
   }
}
