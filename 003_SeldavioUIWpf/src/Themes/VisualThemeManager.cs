/*
 * Keeps track of the selected visual theme across the registered theme providers and stores the
 * choice as a user host variable under a fixed key. At startup it reads the current id and asks
 * the provider named in that id to activate the theme. When nothing is stored, the first theme
 * marked as default, across all providers, is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Collections;

namespace Seldavio.UI.Wpf.Themes
{
    [AutoRegister]
    public sealed class VisualThemeManager : IVisualThemeManager, IStartup
    {
        IC<IUserHostVariableService> userHostVariableService;

        StartupThreadingType IStartup.ThreadingType => StartupThreadingType.Sequential;
        /// <summary>
        /// int.MinValue with sequential threading makes this one of the earliest startup steps, so
        /// a theme is active before later steps run.
        /// </summary>
        int IStartup.StartupOrder => int.MinValue;

        readonly Lazy<IReadOnlyDictionary<string, IVisualThemeProvider>> providersById;

        const string KEY = "visualTheme";
        public VisualThemeManager(IReadOnlyList<IVisualThemeProvider> providers, IC<IUserHostVariableService> userHostVariableService)
        {
            this.userHostVariableService = userHostVariableService;
            providersById = providers.ToLazyDictionary();
        }

        /// <summary>
        /// First throws when no provider offers a default theme; the fallback is computed only when
        /// no value is stored.
        /// </summary>
        public VisualThemeID GetCurrent() => userHostVariableService.Instance.GetObjectOrDefault(KEY, () => providersById.Value.SelectMany(x => x.Value.GetThemes()).First(x => x.IsDefault).Id);
        IReadOnlyList<VisualTheme> IVisualThemeManager.GetThemes() => providersById.Value.SelectMany(x => x.Value.GetThemes()).EnsureList();

        void IVisualThemeManager.SetCurrent(VisualThemeID visualThemeID)
        {
            var currentVisualTheme = GetCurrent();
            // The variable is written only when the id differs from the current one; the new theme
            // is not activated here.
            if (!IdComparer<VisualThemeID>.Instance.Equals(currentVisualTheme, visualThemeID))
            {
                userHostVariableService.Instance.SetObject(KEY, visualThemeID);
            }
        }

        void IStartup.Start()
        {
            var current = GetCurrent();
            // The indexer throws if the stored id names a provider that is no longer registered.
            providersById.Value[current.ProviderId].Activate(current);
        }
    }
}
