using Seldavio.Toolbox;

namespace Seldavio.Globalization
{
    /// <summary>
    /// Adds to ITStringPhraseLookup the single Language this lookup translates into.
    /// </summary>
    public interface ITranslator : ITStringPhraseLookup
    {
        LanguageEnum Language { get; }
    }
}
