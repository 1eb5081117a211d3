/*
 * Tracks the user's interface language, the language used before it, and a separate directive-text
 * language, all as entries of the settings data service. The current language is cached after its
 * first read. Changing it writes the new and the old value in one Set call and then notifies the
 * listeners in ascending SortOrder, which is what lets ToggleWithPrevious switch back and forth.
 * The directive-text language is stored and read as a raw string.
 */
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services.Settings;

using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.Settings;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Settings
{
    [AutoRegister]
    public sealed class UserLanguagePreferencesAsSetting : IUserLanguagePreferences
    {
        private const string KEY_Language = "Language";
        private const string KEY_PreviousLanguage = "PreviousLanguage";
        private const string KEY_DirectiveTextLanguage = "DirectiveTextLanguage";

        private IC<ISettingsDataService> settingsService;
        /// <summary>
        /// Sorted once, on the first notification, by ascending SortOrder.
        /// </summary>
        private readonly Lazy<IReadOnlyList<IUserLanguageChangeListner>> listnersInOrder;
        /// <summary>
        /// Memo of the current language, null until the first read and then updated only by
        /// UpdateLanguage, so it does not see changes written to the settings by other code.
        /// </summary>
        private LanguageEnum? current;
        private readonly object lockObject;

        public UserLanguagePreferencesAsSetting(IC<ISettingsDataService> settingsDataService, IReadOnlyList<IUserLanguageChangeListner> listners)
        {
            settingsService = settingsDataService;
            listnersInOrder = new Lazy<IReadOnlyList<IUserLanguageChangeListner>>(() =>
            {
                return listners.OrderBy(x => x.SortOrder).ToArray();
            });
            lockObject = new object();
        }

        LanguageEnum IUserLanguagePreferences.GetLanguage()
        {
            return GetCurrent();
        }

        private LanguageEnum GetCurrent()
        {
            lock (lockObject)
            {
                if (current == null)
                {
                    // When no stored value is returned, LanguageHelper.DEFAULT_LANGUAGE is used
                    // and cached like a stored one.
                    current = settingsService.Instance.GetObject<LanguageEnum>(KEY_Language).GetValueOrDefault(LanguageHelper.DEFAULT_LANGUAGE);
                }
                return current.Value;
            }
        }

        private LanguageEnum GetPrevious()
        {
            // Not cached: read from the settings on every call.
            return settingsService.Instance.GetObject<LanguageEnum>(KEY_PreviousLanguage).GetValueOrDefault(LanguageHelper.DEFAULT_LANGUAGE);
        }

        LanguageEnum IUserLanguagePreferences.GetPreviousLanguage()
        {
            return GetPrevious();
        }

        OperationResult IUserLanguagePreferences.SetLanguage(LanguageEnum language)
        {
            return UpdateLanguage(language);
        }

        private OperationResult UpdateLanguage(LanguageEnum language)
        {
            bool changed = false;
            lock (lockObject)
            {
                var prevVersion = GetCurrent();
                if (language != prevVersion)
                {
                    // Both keys go in one Set, so the settings file is rewritten once and the old
                    // language becomes the previous one.
                    settingsService.Instance.Set(new[]
                    {
                        SettingsDataServiceExtensions.GetDataItem(KEY_Language, language),
                        SettingsDataServiceExtensions.GetDataItem(KEY_PreviousLanguage, prevVersion)
                    });

                    changed = true;

                    current = language; // update memocache
                }
            }
            // Listeners run only when the language actually changed; when called from SetLanguage
            // they run after the lock is released.
            if (changed)
            {
                foreach (var listner in listnersInOrder.Value)
                {
                    listner.UserLanguagePreferencesChanged(language);
                }
            }
            return OperationResult.Success;
        }

        OperationResult IUserLanguagePreferences.ToggleWithPrevious()
        {
            // Monitor locks are re-entrant, so GetCurrent and UpdateLanguage take lockObject again
            // here, and listeners are notified while this lock is still held. Example: current sv
            // with previous en switches to en and stores sv as previous, so the next toggle
            // returns to sv. When both are equal nothing is written.
            lock (lockObject)
            {
                var currentVersion = GetCurrent();
                var prev = GetPrevious();
                if (currentVersion != prev)
                {
                    return UpdateLanguage(prev);
                }
            }
            return OperationResult.Success;
        }

        string IUserLanguagePreferences.GetDirectiveTextLanguage()
        {
            // Falls back to the legacy code of the current language when no directive-text entry
            // is stored.
            return settingsService.Instance.TryGet(KEY_DirectiveTextLanguage).GetValueOrDefault(LanguageHelper.GetLegacyLanguageCode(GetCurrent()));
        }

        OperationResult IUserLanguagePreferences.SetDirectiveTextLanguage(string language)
        {
            settingsService.Instance.Set(KEY_DirectiveTextLanguage, language);
            return OperationResult.Success;
        }
    }
}
