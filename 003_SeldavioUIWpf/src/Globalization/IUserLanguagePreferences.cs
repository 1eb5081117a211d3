/*
 * A singleton that holds the user's current and previous language. Setting or toggling the
 * language reports success through an operation result. The directive text language is kept apart
 * from these, as a string.
 */
using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.Globalization
{
    /// <summary>
    /// Manages the language
    /// </summary>
    [SingletonService]
    public interface IUserLanguagePreferences
    {
        LanguageEnum GetLanguage();
        LanguageEnum GetPreviousLanguage();
        OperationResult SetLanguage(LanguageEnum language);
        /// <summary>
        /// Switches to the language that GetPreviousLanguage returns.
        /// </summary>
        OperationResult ToggleWithPrevious();

        [RefactorNote("cannot see any reason why this should be string, but it will do for now...")]
        string GetDirectiveTextLanguage();
        [RefactorNote("cannot see any reason why this should be string, but it will do for now...")]
        OperationResult SetDirectiveTextLanguage(string language);
    }
}
