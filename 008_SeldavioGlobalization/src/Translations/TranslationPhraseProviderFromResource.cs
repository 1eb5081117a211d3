/*
 * Loads translation phrases from JSON files embedded in this assembly and serves them per language
 * through ITranslationPhraseProvider. The static constructor reads each matching resource once,
 * merges files that declare the same language, and stores read-only lists. GetPhrases and
 * GetSupportedLanguages return those lists as built. CreateResourceFile and ReadResouceFile write
 * and read the same ResouceFileContent JSON shape on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.Text;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Globalization.Translations
{
    [Reuse(null)]
    [AutoRegister]
    // Unless you really have to, do not use this directly, use ITranslatorManager instead
    public sealed class TranslationPhraseProviderFromResource : ITranslationPhraseProvider
    {
        /// <summary>
        /// Filled once by the static constructor. A language with no resource file is absent here,
        /// and GetPhrases answers it with an empty list.
        /// </summary>
        private static readonly IReadOnlyDictionary<LanguageEnum, IReadOnlyList<TranslatablePhrase>> phrasesByLanguage;
        /// <summary>
        /// Distinct phrase keys gathered from every language file.
        /// </summary>
        private static readonly IReadOnlyList<string> allKnownPhraseKeys;
        private static readonly ILogger logger = Logger.GetLogger<TranslationPhraseProviderFromResource>();

        string ITranslationPhraseProvider.PhraseProviderId => "TranslationPhraseProviderFromResource";

        /// <summary>
        /// TranslatorManager orders providers by this value ascending and keeps the first
        /// translation seen for a key. A value of 0 therefore puts these phrases ahead of any
        /// provider with a higher order.
        /// </summary>
        int ITranslationPhraseProvider.SortOrder => 0;

        /// <summary>
        /// Any exception here, such as from a malformed JSON file, surfaces as a
        /// TypeInitializationException on every later use of the type.
        /// </summary>
        static TranslationPhraseProviderFromResource()
        {
            // Read all language files from the embedded resources
            {
                Type selfClass = typeof(TranslationPhraseProviderFromResource);
                Assembly assembly = selfClass.Assembly;
                // Loads only resources named under this namespace's Resources.LanguageFiles prefix
                // that end in .json, in any letter case.
                string[] resourceNames = assembly.GetManifestResourceNames()
                    .Where(x => x.StartsWith(selfClass.Namespace + ".Resources.LanguageFiles") && x.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    .ToArray();

                Dictionary<LanguageEnum, Dictionary<string, TranslatablePhrase>> pairs = new Dictionary<LanguageEnum, Dictionary<string, TranslatablePhrase>>();
                HashSet<string> originalTexts = new HashSet<string>();
                foreach (string resourceName in resourceNames)
                {
                    ResouceFileContent content = JSon.FromJson<ResouceFileContent>(
                        assembly.GetManifestResourceStream(resourceName).ToUTF8String());

                    // Several files may declare the same language; they share one dictionary so
                    // their phrases merge.
                    Dictionary<string, TranslatablePhrase> dict = pairs.GetOrAdd(
                        content.Language,
                        () => new Dictionary<string, TranslatablePhrase>());

                    // Turns each escaped quote (a backslash followed by a quote) into a plain
                    // quote, in both key and translation, before any comparison.
                    foreach (TranslatablePhrase phrase in content.Phrases.Select(
                        x => new TranslatablePhrase(
                            x.Key.Replace("\\\"", "\""),
                            x.Translation.Replace("\\\"", "\""))))
                    {
                        originalTexts.Add(phrase.Key);
                        // Keys are compared exactly here, not with PhraseKeyComparer. The first
                        // file to define a key wins. A later duplicate only logs a warning, and
                        // only when its translation differs, so identical repeats pass silently.
                        if (dict.TryGetValue(phrase.Key, out TranslatablePhrase existingTranslation))
                        {
                            if (existingTranslation.Translation != phrase.Translation)
                            {
                                logger.Warning(
                                    $"The phrase \"{phrase.Key}\" is translated to {content.Language}" +
                                    $" more than once (\"{existingTranslation.Translation}\" vs \"{phrase.Translation}\")");
                            }
                        }
                        else
                        {
                            dict.Add(phrase.Key, phrase);
                        }
                    }
                }

                allKnownPhraseKeys = originalTexts.ToArray();
                phrasesByLanguage = pairs.ToDictionary(
                    x => x.Key,
                    x => x.Value.Values.EnsureList());
            }
        }

        IReadOnlyList<TranslatablePhrase> ITranslationPhraseProvider.GetPhrases(LanguageEnum language)
        {
            if (phrasesByLanguage.TryGetValue(language, out IReadOnlyList<TranslatablePhrase> list))
                return list;
            return EmptyList<TranslatablePhrase>.Value;
        }

        IReadOnlyList<LanguageEnum> ITranslationPhraseProvider.GetSupportedLanguages()
        {
            return phrasesByLanguage.Keys.EnsureList();
        }

        public static void CreateResourceFile(
            string path,
            LanguageEnum language,
            IReadOnlyList<TranslatablePhrase> translations)
        {
            ResouceFileContent content = new ResouceFileContent(language, translations.ToArray());

            string json = JSon.ToJson(content, JsonIndent.Indent);
            File.WriteAllText(path, json, Encoding.UTF8);
        }

        /// <summary>
        /// Returns phrases exactly as stored, without the quote unescaping or duplicate merging
        /// that the static load applies.
        /// </summary>
        public static void ReadResouceFile(string path, out LanguageEnum language, out IReadOnlyList<TranslatablePhrase> translations)
        {
            string json = File.ReadAllText(path, Encoding.UTF8);
            ResouceFileContent content = JSon.FromJson<ResouceFileContent>(json);
            language = content.Language;
            translations = content.Phrases.EnsureList();
        }

        IReadOnlyList<string> ITranslationPhraseProvider.GetOriginalPhraseKeys()
        {
            return EmptyList<string>.Value;
        }

        /// <summary>
        /// JSON shape of a language file: one language and its array of key/translation pairs.
        /// </summary>
        public sealed record ResouceFileContent(
            LanguageEnum Language,
            TranslatablePhrase[] Phrases);
    }
}
