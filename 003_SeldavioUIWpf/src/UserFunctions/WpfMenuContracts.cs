/*
 * Contracts for menus. Providers give menu items and default actions for one kind of data context,
 * and a manager gathers them into a container with its groups. A binder turns the container's
 * items into controls made by a control factory, then shows, hides, enables or disables them for
 * each data context. A click on a control calls back with the data context so that the item's
 * action can be looked up and run.
 */
using System.Collections.Generic;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Imaging;

namespace Seldavio.UI.Wpf.UserFunctions
{
    /// <summary>
    /// The binder shows the control for Enabled and Disabled but enables it only for Enabled. Both
    /// hidden values hide the control.
    /// </summary>
    public enum WpfMenuVisibilityEnum
    {
        Enabled,
        Disabled,
        Hidden,
        HiddenAndInaccessible
    }

    public interface IWpfMenuAction
    {
        IDeferred<ZenonEmpty> Execute();
    }

    public interface IWpfMenuItem<in TDataContext>
    {
        TString Text { get; }
        TString Description { get; }
        object ShortcutKeys { get; }
        object ToolTip { get; }
        MenuGroupId GroupId { get; }
        IIcon? Icon { get; }
        int SortOrder { get; }
        bool IsDataContextSensitive { get; }
        WpfMenuVisibilityEnum GetVisibility(TDataContext dataContext);
        /// <summary>
        /// Returns a try result, and a click runs the action only when the result succeeds.
        /// </summary>
        ITryResult<IWpfMenuAction> GetAction(TDataContext dataContext);
    }

    /// <summary>
    /// Ger menyval för en viss typ av data (se <see cref="IWpfMenuProvider{TDataContext}"/>).
    /// </summary>
    public interface IWpfMenuProvider : IProvider
    {
    }

    public interface IWpfMenuProvider<TDataContext> : IWpfMenuProvider
    {
        IReadOnlyList<IWpfMenuItem<TDataContext>> GetItems(ApplicationMenuContextId applicationMenuContext);
        ITryResult<IWpfMenuAction> GetDefaultAction(ApplicationMenuContextId applicationMenuContext, TDataContext dataContext);
    }

    public interface IWpfMenuContainer<TDataContext>
    {
        IReadOnlyList<IWpfMenuItem<TDataContext>> Items { get; }
        IReadOnlyList<WpfMenuGroup> AllReferredGroups { get; }
        ITryResult<WpfMenuGroup> GetGroup(MenuGroupId groupId);
    }

    [SingletonService]
    public interface IWpfMenuManager
    {
        IWpfMenuContainer<TDataContext> GetMenues<TDataContext>(ApplicationMenuContextId applicationMenuContext);
    }

    public interface IWpfMenuCallback
    {
        void Click(object? dataContext);
    }

    public interface IWpfMenuItemControl
    {
        bool Visible { get; set; }
        bool Enabled { get; set; }
        void SetText(string text);
    }

    public interface IWpfMenuItemGroupFactory
    {
        /// <summary>
        /// Returns the control for a menu group, created under this factory or group. The binder
        /// asks once per group id and keeps what it gets.
        /// </summary>
        IWpfMenuItemGroup GetGroup(MenuGroupId groupId, string text, object? icon);
    }

    /// <summary>
    /// A group is itself a group factory, so groups can nest under parent groups.
    /// </summary>
    public interface IWpfMenuItemGroup : IWpfMenuItemGroupFactory
    {
        bool Visible { get; set; }
        IWpfMenuItemControl AddControl(string text, object icon, IWpfMenuCallback callback);
        void SetText(string text);
    }

    public interface IWpfMenuItemControlFactory : IWpfMenuItemGroupFactory
    {
        /// <summary>
        /// The binder calls BeginInit before adding any control and EndInit after the last one.
        /// </summary>
        void BeginInit();
        void EndInit();
        /// <summary>
        /// Items with no group, or with a group the container cannot find, go into the root group.
        /// </summary>
        IWpfMenuItemGroup GetRootGroup();
    }

    /// <summary>
    /// Binds a menu container to menu controls (see <see cref="IWpfMenuItemControlFactory"/>).
    /// </summary>
    [SingletonService]
    public interface IWpfMenuToControlBinderFactory
    {
        IWpfMenuToControlBinder<TDataContext> GetContainer<TDataContext>(IWpfMenuContainer<TDataContext> menu, IWpfMenuItemControlFactory controlFactory);
    }

    public interface IWpfMenuToControlBinder<TDataContext>
    {
        /// <summary>
        /// Updates the visibility of the controls for the given data context.
        /// </summary>
        void SetContext(TDataContext dataContext);
    }
}
