/*
 * Builds and caches one ITranslator per language from all registered phrase providers.
 * GetTranslator creates a Translator that merges the providers' phrases, then may wrap it in
 * decorators chosen by runtime configuration. StickOutTranslator alters found texts so translated
 * strings are easy to spot. MissingTextPrefixTranslator turns untranslated keys into visibly
 * marked text. Configuration is read only when a language's translator is first created, so later
 * changes do not reach cached translators.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Globalization
{
    [AutoRegister]
    [Reuse(null)]
    public sealed class TranslatorManager : ITranslatorManager
    {
        /// <summary>
        /// List order does not matter here, because Translator sorts providers by SortOrder itself.
        /// </summary>
        private readonly IReadOnlyList<ITranslationPhraseProvider> providers;
        private readonly IRuntimeConfigurationManager runtimeConfigurationManager;
        private readonly ConcurrentDictionary<LanguageEnum, ITranslator> translatorsByLang;

        public TranslatorManager(
            IReadOnlyList<ITranslationPhraseProvider> providers,
            IRuntimeConfigurationManager runtimeConfigurationManager)
        {
            this.providers = providers;
            this.runtimeConfigurationManager = runtimeConfigurationManager;
            this.translatorsByLang = new ConcurrentDictionary<LanguageEnum, ITranslator>();
        }

        /// <summary>
        /// Union of every provider's languages without duplicates, sorted by the enum's underlying
        /// value.
        /// </summary>
        IReadOnlyList<LanguageEnum> ITranslatorManager.GetSupportedLanguages()
        {
            return providers
                .SelectMany(x => x.GetSupportedLanguages())
                .Distinct()
                .OrderBy(x => x)
                .ToArray();
        }

        ITranslator ITranslatorManager.GetTranslator(LanguageEnum language)
        {
            // ConcurrentDictionary may run this factory more than once under contention, but only
            // one result is stored and returned to all callers.
            return translatorsByLang.GetOrAdd(language, l =>
            {
                ITranslator translator = new Translator(l, providers);

                if (runtimeConfigurationManager.ExistsAndIsTrue("MAKE_TRANSLATION_STICK_OUT"))
                    translator = new StickOutTranslator(translator);

                // The prefix wrapper goes outside the stick-out one, so found texts come back
                // altered and missing ones come back marked with the prefix.
                if (runtimeConfigurationManager.TryGetValue("MISSING_TEXT_PREFIX", out string prefix)
                    && !string.IsNullOrWhiteSpace(prefix))
                    translator = new MissingTextPrefixTranslator(translator, prefix);

                return translator;
            });
        }

        private sealed class StickOutTranslator : ITranslator, ITStringPhraseLookup
        {
            private readonly ITranslator inner;

            public StickOutTranslator(ITranslator inner)
            {
                this.inner = inner;
            }

            LanguageEnum ITranslator.Language => inner.Language;

            bool ITStringPhraseLookup.TryGetTranslation(string keyString, out string translation)
            {
                if (inner.TryGetTranslation(keyString, out string text))
                {
                    // A text under 20 characters keeps the original and appends its reversed
                    // upper-case copy, e.g. "Save" becomes "Save-EVAS"; longer texts are only
                    // reversed. Reversal turns [ARG0] into ]0GRA[, and the loop below restores
                    // indices 0 to 7 so placeholders still resolve.
                    if (text.Length < 20)
                        translation = text + "-" + new string(text.ToCharArray().Reverse().ToArray()).ToUpper();
                    else
                        translation = new string(text.ToCharArray().Reverse().ToArray());

                    // "Normalization" of "[ARG0]"
                    for (int i = 0; i < 8; ++i)
                        translation = translation.Replace("]" + i + "GRA[", "[ARG" + i + "]");

                    return true;
                }

                translation = null;
                return false;
            }
        }

        private sealed class MissingTextPrefixTranslator : ITranslator, ITStringPhraseLookup
        {
            /// <summary>
            /// Placeholders [ARG0] to [ARG4] are removed before deciding whether a key holds words.
            /// </summary>
            private static readonly IReadOnlyList<string> ARG_CONSTANTS = Enumerable
                .Range(0, 5)
                .Select(x => $"[ARG{x}]")
                .ToArray();

            private readonly ITranslator inner;
            private readonly string prefix;

            public MissingTextPrefixTranslator(ITranslator inner, string prefix)
            {
                this.inner = inner;
                this.prefix = prefix;
            }

            LanguageEnum ITranslator.Language => inner.Language;

            private static bool KeyContainsOriginalLanguage(string key)
            {
                // Null or blank keys never count as holding language.
                if (!string.IsNullOrWhiteSpace(key))
                {
                    // "Normalization"
                    foreach (string arg in ARG_CONSTANTS)
                        key = key.Replace(arg, string.Empty);

                    // We assume a key (or its translation) contains original language if it contains at least one letter
                    return key.ToCharArray().Any(x => char.IsLetter(x));
                }
                return false;
            }

            bool ITStringPhraseLookup.TryGetTranslation(string keyString, out string translation)
            {
                // A key such as "[ARG0]: [ARG1]" has no letter once its placeholders are removed,
                // so it is reported untranslated and left unmarked.
                if (!KeyContainsOriginalLanguage(keyString))
                {
                    translation = null;
                    return false;
                }

                // A key with letters but no translation still succeeds, e.g. prefix MISSING and
                // key Save give MISSING-->Save<--.
                if (!inner.TryGetTranslation(keyString, out translation))
                    translation = $"{prefix}-->{keyString}<--";

                return true;
            }
        }

        private sealed class Translator : ITranslator, ITStringPhraseLookup
        {
            private readonly LanguageEnum language;
            private readonly IReadOnlyDictionary<string, string> phrasesByKey;

            public Translator(LanguageEnum language, IReadOnlyList<ITranslationPhraseProvider> providers)
            {
                this.language = language;

                // First come first serve approach to duplicates
                Dictionary<string, string> pairs = new Dictionary<string, string>(PhraseKeyComparer.Instance);
                // Providers are read in ascending SortOrder, null phrases and empty keys are
                // skipped, and the first translation seen for a key wins.
                foreach (TranslatablePhrase phrase in providers
                    .OrderBy(x => x.SortOrder)
                    .SelectMany(x => x.GetPhrases(language).EnsureList())
                    .Where(x => x != null && !string.IsNullOrEmpty(x.Key)))
                {
                    // PhraseKeyComparer treats a key with an escaped backslash-n and one with a
                    // real newline as the same entry, so the later of the two is dropped.
                    if (!pairs.TryGetValue(phrase.Key, out string _))
                        pairs.Add(phrase.Key, phrase.Translation);
                }
                this.phrasesByKey = pairs;
            }

            LanguageEnum ITranslator.Language => language;

            bool ITStringPhraseLookup.TryGetTranslation(string keyString, out string translation)
            {
                // Lookups go through the same comparer. A null keyString makes the dictionary
                // throw.
                return phrasesByKey.TryGetValue(keyString, out translation);
            }
        }
    }
}
