/*
 * Builds a binder for one menu container and one control factory. The binder creates each item's
 * control once, in SortOrder, inside the control of the item's menu group; after that it only
 * switches visibility and enabled state as the data context changes. Group controls are created on
 * demand, parents before children, and cached by id, so items of one group share one group
 * control. Each control gets a callback that casts the clicked data context back to TDataContext
 * and runs the item's action when one is found.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.UserFunctions
{
    /// <summary>
    /// Lägger menyvalen i en meny-container som kontroller, grupperade efter sina menygrupper.
    /// </summary>
    [AutoRegister]
    public sealed class WpfMenuToControlBinderFactory : IWpfMenuToControlBinderFactory
    {
        private readonly IC<IUITranslator> translator;

        public WpfMenuToControlBinderFactory(IC<IUITranslator> translator)
        {
            this.translator = translator;
        }

        IWpfMenuToControlBinder<TDataContext> IWpfMenuToControlBinderFactory.GetContainer<TDataContext>(IWpfMenuContainer<TDataContext> menu, IWpfMenuItemControlFactory controlFactory)
        {
            // The translator instance is fetched when the binder is built, and texts are
            // translated only then.
            return new Binder<TDataContext>(menu, controlFactory, translator.Instance);
        }

        private sealed class Binder<TDataContext> : IWpfMenuToControlBinder<TDataContext>
        {
            private readonly List<(IWpfMenuItem<TDataContext> Item, IWpfMenuItemControl Control)> controls = new();
            /// <summary>
            /// Uses IdComparer, so equal group ids map to one group control.
            /// </summary>
            private readonly Dictionary<MenuGroupId, IWpfMenuItemGroup> groups = new(IdComparer<MenuGroupId>.Instance);
            private readonly IWpfMenuContainer<TDataContext> menu;
            private readonly IWpfMenuItemControlFactory controlFactory;
            private readonly IUITranslator translator;

            public Binder(IWpfMenuContainer<TDataContext> menu, IWpfMenuItemControlFactory controlFactory, IUITranslator translator)
            {
                this.menu = menu;
                this.controlFactory = controlFactory;
                this.translator = translator;
                controlFactory.BeginInit();
                // OrderBy is stable, so items with the same SortOrder keep the container's order.
                // Each item is stored with its control so that SetContext can reach both.
                foreach (var item in menu.Items.OrderBy(x => x.SortOrder))
                {
                    var control = GetGroup(item.GroupId, 0).AddControl(item.Text.Translate(translator), item.Icon!, new Callback(item));
                    controls.Add((item, control));
                }

                controlFactory.EndInit();
            }

            private IWpfMenuItemGroup GetGroup(MenuGroupId groupId, int depth)
            {
                // The depth limit breaks a cycle of parent ids. If A's parent is B and B's parent
                // is A, the lookups alternate until depth 101 and then fall back to the root
                // group. A group the container cannot find also falls back to the root group.
                var found = groupId.IsNullOrEmpty() || depth > 100 ? null : menu.GetGroup(groupId);
                if (found == null || !found.Success)
                {
                    return controlFactory.GetRootGroup();
                }

                var group = found.Value;

                // The cache entry is written only after the parent has been resolved, so a cycle
                // recurses until it reaches the depth limit rather than stopping on an entry that
                // is only half built.
                if (!groups.TryGetValue(groupId, out var result))
                {
                    // A group without a parent id is created directly on the control factory.
                    // Otherwise it is created under its parent's group control, which is itself
                    // resolved or created first.
                    IWpfMenuItemGroupFactory parent = group.ParentId.IsNullOrEmpty() ? controlFactory : GetGroup(group.ParentId, depth + 1);
                    result = parent.GetGroup(groupId, group.Text.Translate(translator), group.Icon);
                    groups[groupId] = result;
                }

                return result;
            }

            void IWpfMenuToControlBinder<TDataContext>.SetContext(TDataContext dataContext)
            {
                foreach (var (item, control) in controls)
                {
                    var visibility = item.GetVisibility(dataContext);
                    // Enabled and Disabled show the control, the two hidden values hide it, and
                    // only Enabled leaves it clickable.
                    control.Visible = visibility == WpfMenuVisibilityEnum.Enabled || visibility == WpfMenuVisibilityEnum.Disabled;
                    control.Enabled = visibility == WpfMenuVisibilityEnum.Enabled;
                }
            }

            private sealed class Callback : IWpfMenuCallback
            {
                private readonly IWpfMenuItem<TDataContext> item;

                public Callback(IWpfMenuItem<TDataContext> item)
                {
                    this.item = item;
                }

                void IWpfMenuCallback.Click(object? dataContext)
                {
                    // A data context of another type makes this cast throw. The click does not
                    // wait for the deferred result that Execute returns.
                    var action = item.GetAction((TDataContext)dataContext!);
                    if (action.Success)
                    {
                        action.Value.Execute();
                    }
                }
            }
        }
    }
}
