/*
 * Provides translations in the user's current language. The language is read from user preferences
 * on first use and afterwards taken from language-change notifications. Translators are fetched
 * from the translator manager once per language and kept in a dictionary, so switching back to an
 * earlier language reuses its translator.
 */
using System.Collections.Concurrent;
using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Globalization;

[AutoRegister]
public sealed class UITranslator : IUITranslator, IUserLanguageChangeListner
{
    private readonly IC<ITranslatorManager> translatorManager;
    private readonly IC<IUserLanguagePreferences> userLanguagePreferences;
    private readonly ConcurrentDictionary<LanguageEnum, ITranslator> translatorsByLang;
    private LanguageEnum? current;
    private readonly object lockObject;
    public UITranslator(IC<ITranslatorManager> translatorManager, IC<IUserLanguagePreferences> userLanguagePreferences)
    {
        this.translatorManager = translatorManager;
        this.userLanguagePreferences = userLanguagePreferences;
        translatorsByLang = new ConcurrentDictionary<LanguageEnum, ITranslator>();
        lockObject = new object();
    }

    private LanguageEnum GetCurrentLanguage()
    {
        // The preference is queried only while current is null; once it is set, here or by a
        // change notification, the cached value is used.
        lock (lockObject) return this.current ?? (this.current = this.userLanguagePreferences.Instance.GetLanguage()).Value;
    }

    LanguageEnum ITranslator.Language => GetCurrentLanguage();

    int IUserLanguageChangeListner.SortOrder => int.MinValue;

    bool ITStringPhraseLookup.TryGetTranslation(string keyString, out string translation)
    {
        var lang = GetCurrentLanguage();
        // GetOrAdd may run the factory more than once when a language is first used concurrently,
        // but only one translator is stored.
        var t = translatorsByLang.GetOrAdd(lang, l => this.translatorManager.Instance.GetTranslator(lang));
        return t.TryGetTranslation(keyString, out translation);
    }

    void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
    {
        lock (lockObject) this.current = newLanguage;
    }
}
