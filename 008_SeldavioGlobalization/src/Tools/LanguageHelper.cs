/*
 * Maps between LanguageEnum values, two-letter legacy codes, enum names and translatable display
 * names, and picks a default language from the current UI culture. The static constructor builds
 * every lookup table and then sets DEFAULT_LANGUAGE. The default is therefore fixed once, from the
 * UI culture in effect when the class is first touched. Field initializers such as
 * SupportedLanguages and the code strings run before the constructor body, which is why
 * GetDefaultLang can read them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Globalization.Tools
{
    [Reuse(null)]
    public static class LanguageHelper
    {
        public static readonly LanguageEnum DEFAULT_LANGUAGE;

        /// <summary>
        /// These codes are read only while the static constructor builds the tables, so assigning a
        /// new value later changes no mapping.
        /// </summary>
        public static string LEGACY_LANGUAGE_CODE_SV = "sv";
        public static string LEGACY_LANGUAGE_CODE_EN = "en";
        public static string LEGACY_LANGUAGE_CODE_FI = "fi";
        public static string LEGACY_LANGUAGE_CODE_NO = "no";
        public static string LEGACY_LANGUAGE_CODE_DA = "da";
        public static string LEGACY_LANGUAGE_CODE_DE = "de";
        public static string LEGACY_LANGUAGE_CODE_FR = "fr";
        public static string LEGACY_LANGUAGE_CODE_PL = "pl";
        public static string LEGACY_LANGUAGE_CODE_IT = "it";
        public static string LEGACY_LANGUAGE_CODE_ES = "es";

        private static readonly Dictionary<string, LanguageEnum> LANGUAGE_BY_LEGACY_CODE;
        private static readonly Dictionary<string, LanguageEnum> LANGUAGE_BY_ENUM_NAME;
        /// <summary>
        /// Built by inverting LANGUAGE_BY_LEGACY_CODE, which has one entry per language, so
        /// GetLegacyLanguageCode covers exactly the ten languages mapped there.
        /// </summary>
        private static readonly Dictionary<LanguageEnum, string> LEGACY_CODE_BY_LANGUAGE;
        private static readonly Dictionary<LanguageEnum, TString> LANGUAGE_NAME;

        /// <summary>
        /// Lists nine languages and has no it. SupportedLanguages also leaves out es, and only
        /// SupportedLanguages is used to choose the default language.
        /// </summary>
        public static IReadOnlyList<LanguageEnum> AllLanguages { get; } = new[]
        {
            LanguageEnum.sv,
            LanguageEnum.en,
            LanguageEnum.fi,
            LanguageEnum.no,
            LanguageEnum.de,
            LanguageEnum.da,
            LanguageEnum.fr,
            LanguageEnum.es,
            LanguageEnum.pl
        };

        public static ISet<LanguageEnum> SupportedLanguages { get; } = new[]
        {
            LanguageEnum.en,
            LanguageEnum.sv,
            LanguageEnum.fi,
            LanguageEnum.no,
            LanguageEnum.pl,
            LanguageEnum.de,
            LanguageEnum.fr,
            LanguageEnum.da,
        }.ToHashSet();

        static LanguageHelper()
        {
            LANGUAGE_BY_LEGACY_CODE = new Dictionary<string, LanguageEnum>(StringComparer.OrdinalIgnoreCase)
            {
                { LEGACY_LANGUAGE_CODE_SV, LanguageEnum.sv },
                { LEGACY_LANGUAGE_CODE_EN, LanguageEnum.en },
                { LEGACY_LANGUAGE_CODE_FI, LanguageEnum.fi },
                { LEGACY_LANGUAGE_CODE_NO, LanguageEnum.no },
                { LEGACY_LANGUAGE_CODE_DA, LanguageEnum.da },
                { LEGACY_LANGUAGE_CODE_DE, LanguageEnum.de },
                { LEGACY_LANGUAGE_CODE_FR, LanguageEnum.fr },
                { LEGACY_LANGUAGE_CODE_ES, LanguageEnum.es },
                { LEGACY_LANGUAGE_CODE_PL, LanguageEnum.pl },
                { LEGACY_LANGUAGE_CODE_IT, LanguageEnum.it },
            };
            LANGUAGE_NAME = new Dictionary<LanguageEnum, TString>
            {
                { LanguageEnum.sv, "Svenska¤".ToTranslatable() },
                { LanguageEnum.en, "Engelska¤".ToTranslatable() },
                { LanguageEnum.no, "Norska¤".ToTranslatable() },
                { LanguageEnum.fi, "Finska¤".ToTranslatable() },
                { LanguageEnum.da, "Danska¤".ToTranslatable() },
                { LanguageEnum.de, "Tyska¤".ToTranslatable() },
                { LanguageEnum.fr, "Franska¤".ToTranslatable() },
                { LanguageEnum.es, "Spanska¤".ToTranslatable() },
                { LanguageEnum.pl, "Polska¤".ToTranslatable() },
                { LanguageEnum.it, "Italienska¤".ToTranslatable() },
            };
            LEGACY_CODE_BY_LANGUAGE = LANGUAGE_BY_LEGACY_CODE.ToDictionary(x => x.Value, x => x.Key);
            // Holds every enum name with case ignored, e.g. "EN" gives LanguageEnum.en;
            // ParseLanguageCode uses it as a second chance after the legacy codes.
            LANGUAGE_BY_ENUM_NAME = ((LanguageEnum[])Enum.GetValues(typeof(LanguageEnum))).ToDictionary(x => x.ToString(), x => x, StringComparer.OrdinalIgnoreCase);

            DEFAULT_LANGUAGE = GetDefaultLang();
        }

        private static LanguageEnum GetDefaultLang()
        {
            // Hack - Ask UICulture if it supports LanguageEnum
            string uiCulture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Bokmål and Nynorsk cultures report nb or nn, so both are folded into the no code to
            // match LanguageEnum.no.
            if (string.Equals(uiCulture, "nb", StringComparison.OrdinalIgnoreCase) || string.Equals(uiCulture, "nn", StringComparison.OrdinalIgnoreCase))
                uiCulture = LEGACY_LANGUAGE_CODE_NO;
            // Matches against enum names, so a UI culture of es or it falls through to en because
            // neither is in the set. Hash-set order does not matter, since at most one name can
            // match.
            foreach (LanguageEnum lang in SupportedLanguages)
            {
                if (string.Equals(uiCulture, lang.ToString(), StringComparison.OrdinalIgnoreCase))
                    return lang;
            }

            return LanguageEnum.en;
        }

        public static TString GetLanguageName(LanguageEnum language)
        {
            // A language without a listed name falls back to its enum name, marked not to be
            // translated.
            if (LANGUAGE_NAME.TryGetValue(language, out TString name))
                return name;
            return language.ToString().DontTranslate();
        }

        public static string GetLegacyLanguageCode(LanguageEnum language)
        {
            if (LEGACY_CODE_BY_LANGUAGE.TryGetValue(language, out string code))
                return code;
            // Throws a plain Exception for any enum value that has no entry in
            // LANGUAGE_BY_LEGACY_CODE.
            throw new Exception($"Cannot map {language} to known legacy language code");
        }

        /// <summary>
        /// Try parse a language from a code, return the default language if not valid string
        /// </summary>
        public static LanguageEnum ParseLanguageCode(string code, bool throwOnNonSuccess)
        {
            // Try legacy code
            if (LANGUAGE_BY_LEGACY_CODE.TryGetValue(code, out LanguageEnum language))
                return language;

            // Try enun name
            if (LANGUAGE_BY_ENUM_NAME.TryGetValue(code, out language))
                return language;

            // Legacy codes are tried before enum names, and both lookups ignore case. A null code
            // makes the first dictionary lookup throw before this point. With throwOnNonSuccess
            // false, an unknown code such as "xx" returns DEFAULT_LANGUAGE.
            if (throwOnNonSuccess)
                throw new Exception("Cannot parse " + code + " to any valid item in " + typeof(LanguageEnum).FullName);
            return DEFAULT_LANGUAGE;
        }
    }
}
