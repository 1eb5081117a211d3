/*
 * Builds a UITranslator in a GlobalizationContainer with a stub preference store. The test checks
 * that changing the stored language alone does not change translations; the translator switches
 * only after the language-change listeners are called.
 */
using System.Linq;
using Seldavio.Globalization;
using Seldavio.Globalization.Text;
using Seldavio.Tests.Globalization;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Globalization;
using Xunit;

namespace Seldavio.Tests.UiLogic
{
    public class UITranslatorTests
    {
        // Språkvalet som användaren har sparat (i programmet en inställning).
        internal sealed class Preferences : IUserLanguagePreferences
        {
            /// <summary>
            /// Starts in German. The previous language is always the current one, and toggling
            /// changes nothing.
            /// </summary>
            public LanguageEnum Language = LanguageEnum.de;
            public LanguageEnum GetLanguage() => Language;
            public LanguageEnum GetPreviousLanguage() => Language;
            public OperationResult SetLanguage(LanguageEnum language) { Language = language; return OperationResult.Success; }
            public OperationResult ToggleWithPrevious() => OperationResult.Success;
            public string GetDirectiveTextLanguage() => Language.ToString();
            public OperationResult SetDirectiveTextLanguage(string language) => OperationResult.Success;
        }

        [Fact]
        public void TranslatesToTheChosenLanguageAndFollowsALanguageChange()
        {
            var container = new GlobalizationContainer();
            var preferences = new Preferences();
            container.RegisterInstance(preferences);
            container.Register(typeof(UITranslator));
            var translator = container.Get<IUITranslator>();

            Assert.Equal(LanguageEnum.de, translator.Language);
            Assert.Equal("Datei", AppLang.File.ToTranslatable().Translate(translator));

            preferences.SetLanguage(LanguageEnum.en);
            // The stored language is already English, but the translator keeps German until it is
            // notified.
            Assert.Equal("Datei", AppLang.File.ToTranslatable().Translate(translator));
            // Listeners are called in SortOrder, and the translator must come first so that later
            // listeners already translate in the new language.
            var listeners = container.GetAll<IUserLanguageChangeListner>().OrderBy(x => x.SortOrder).ToArray();
            Assert.Same(translator, listeners.First());
            foreach (var listener in listeners)
            {
                listener.UserLanguagePreferencesChanged(LanguageEnum.en);
            }

            Assert.Equal(LanguageEnum.en, translator.Language);
            Assert.Equal("File", AppLang.File.ToTranslatable().Translate(translator));
        }
    }
}
