using System.Collections.Generic;

namespace Seldavio.Globalization
{
    /// <summary>
    /// One source of phrases; GetPhrases answers for one LanguageEnum at a time.
    /// </summary>
    public interface ITranslationPhraseProvider
    {
        string PhraseProviderId { get; }

        int SortOrder { get; }

        IReadOnlyList<TranslatablePhrase> GetPhrases(LanguageEnum language);

        IReadOnlyList<LanguageEnum> GetSupportedLanguages();

        IReadOnlyList<string> GetOriginalPhraseKeys();
    }
}
