/*
 * Gathers the menu items for one data-context type from all registered menu providers and returns
 * them together with the menu groups they refer to. On first use, a lazy step finds each closed
 * IWpfMenuProvider<T> interface that each provider implements. It wraps the provider in a typed
 * container for each one and indexes the containers by T. GetMenues looks up the containers for
 * TDataContext and collects their items for the requested context. It then asks the group manager
 * for each item's group path to the top and merges those groups into a single dictionary that is
 * returned with the items.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Seldavio.UI.Wpf.UserFunctions
{
    [AutoRegister]
    public sealed class WpfMenuManager : IWpfMenuManager
    {
        /// <summary>
        /// Built on first access, so the reflection over providers runs only when a menu is first
        /// requested.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<Type, IReadOnlyList<IProviderContainer>>> providersByType;
        private readonly IC<IMenuGroupManager> menuGroupManager;

        public WpfMenuManager(IReadOnlyList<IWpfMenuProvider> providers, IC<IMenuGroupManager> menuGroupManager)
        {
            this.menuGroupManager = menuGroupManager;
            providersByType = new Lazy<IReadOnlyDictionary<Type, IReadOnlyList<IProviderContainer>>>(() =>
            {
                var allProviders = new List<IProviderContainer>();
                foreach (var provider in providers)
                {
                    var interfaces = provider.GetType().GetInterfaces().Where(x => ReflectionUtil.IsGenericTypeOf(x, typeof(IWpfMenuProvider<>)));
                    // A provider implementing both IWpfMenuProvider<A> and IWpfMenuProvider<B>
                    // yields two containers, one filed under A and one under B.
                    foreach (var v in interfaces)
                    {
                        var type = v.GenericTypeArguments[0];
                        // The non-generic IProviderContainer lets containers of different T share
                        // one list and be grouped by their Type.
                        var container = typeof(ProviderContainer<>).MakeGenericType(type).GetConstructor(new Type[] { typeof(object) }).Invoke(new object[] { provider }) as IProviderContainer;
                        allProviders.Add(container);
                    }
                }

                return allProviders
                    .GroupBy(x => x.Type)
                    .ToDictionary(x => x.Key, x => x.EnsureList());
            });
        }

        /// <summary>
        /// Restores the typed GetItems call behind the non-generic interface; the cast in the
        /// constructor matches because T came from an interface the provider implements.
        /// </summary>
        private sealed class ProviderContainer<T> : IProviderContainer
        {
            private readonly IWpfMenuProvider<T> provider;

            public ProviderContainer(object provider)
            {
                this.provider = provider as IWpfMenuProvider<T>;
            }

            Type IProviderContainer.Type => typeof(T);

            IEnumerable IProviderContainer.GetItems(ApplicationMenuContextId applicationMenuContext)
            {
                return provider.GetItems(applicationMenuContext);
            }
        }

        private sealed class MenuContainer<T> : IWpfMenuContainer<T>
        {
            private readonly IReadOnlyList<IWpfMenuItem<T>> items;
            private readonly IReadOnlyDictionary<MenuGroupId, WpfMenuGroup> groups;
            public MenuContainer(IReadOnlyList<IWpfMenuItem<T>> items, IReadOnlyDictionary<MenuGroupId, WpfMenuGroup> groups)
            {
                this.items = items;
                this.groups = groups;
            }

            IReadOnlyList<IWpfMenuItem<T>> IWpfMenuContainer<T>.Items => items;
            /// <summary>
            /// Builds a new list from the dictionary values on each access.
            /// </summary>
            IReadOnlyList<WpfMenuGroup> IWpfMenuContainer<T>.AllReferredGroups => groups.Values.EnsureList();
            ITryResult<WpfMenuGroup> IWpfMenuContainer<T>.GetGroup(MenuGroupId groupId) => groups.TryGetResult(groupId);
        }

        private interface IProviderContainer
        {
            Type Type { get; }
            IEnumerable GetItems(ApplicationMenuContextId applicationMenuContext);
        }

        IWpfMenuContainer<TDataContext> IWpfMenuManager.GetMenues<TDataContext>(ApplicationMenuContextId applicationMenuContext)
        {
            var selectedItems = new List<IWpfMenuItem<TDataContext>>();
            // When no provider serves TDataContext, the item list stays empty and an empty
            // container is returned.
            if (providersByType.Value.TryGetValue(typeof(TDataContext), out var allFittingProviders))
            {
                // OfType drops any returned element that is not an IWpfMenuItem<TDataContext>.
                selectedItems.AddRange(allFittingProviders.SelectMany(x => x.GetItems(applicationMenuContext).OfType<IWpfMenuItem<TDataContext>>()));
            }

            var groups = new Dictionary<MenuGroupId, WpfMenuGroup>(IdComparer<MenuGroupId>.Instance);
            if (selectedItems.Count > 0)
            {
                // Fetched only when there is at least one item.
                var groupManager = menuGroupManager.Instance;
                foreach (var item in selectedItems)
                {
                    // Skips items without a group, and groups already in the dictionary, whether
                    // they were added for an earlier item or as part of an earlier item's path.
                    if (!item.GroupId.IsNullOrEmpty() && !groups.ContainsKey(item.GroupId))
                    {
                        var pathToTop = groupManager.ResolvePathToTop(item.GroupId);
                        foreach (var kvp in pathToTop)
                        {
                            // Assigning through the indexer overwrites rather than throws when two
                            // paths share ancestors.
                            groups[kvp.Key] = kvp.Value;
                        }
                    }
                }
            }

            return new MenuContainer<TDataContext>(selectedItems, groups);
        }
    }
}
