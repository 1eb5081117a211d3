using Seldavio.Globalization;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// The translator for the user interface: translates to the language the user has chosen.
    /// </summary>
    [SingletonService]
    public interface IUITranslator : ITranslator
    {
    }

    /// <summary>
    /// Is told when the user changes language, in SortOrder.
    /// </summary>
    public interface IUserLanguageChangeListner
    {
        /// <summary>
        /// Places this listener among the others when the language changes.
        /// </summary>
        int SortOrder { get; }

        /// <summary>
        /// newLanguage is the language just chosen.
        /// </summary>
        void UserLanguagePreferencesChanged(LanguageEnum newLanguage);
    }
}
