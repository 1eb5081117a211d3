using System.Collections.Generic;

namespace Seldavio.Globalization
{
    /// <summary>
    /// Lists the supported languages and hands out one ITranslator per LanguageEnum.
    /// </summary>
    public interface ITranslatorManager
    {
        IReadOnlyList<LanguageEnum> GetSupportedLanguages();

        ITranslator GetTranslator(LanguageEnum language);
    }
}
