/*
 * Checks the globalization layer from end to end. A container built from the translator and
 * configuration assemblies hands out an ITranslatorManager, and its translators turn AppLang
 * phrases into the target language. LanguageHelper parses and names language codes, and
 * LanguageUtil.FindPhrases scans source files for marked string literals. Each test builds its own
 * container, so the tests share no translator state.
 */
using System;
using System.IO;
using System.Linq;
using Seldavio.Globalization;
using Seldavio.Globalization.Text;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Xunit;

namespace Seldavio.Tests.Globalization
{
    public sealed class GlobalizationContainer : ObjectContainerBase
    {
        public GlobalizationContainer() : base(true, new[] { typeof(TranslatorManager).Assembly, typeof(RuntimeConfigurationManager).Assembly }) { }
    }

    public class GlobalizationTests
    {
        /// <summary>
        /// Builds a new container on each call, so each test gets a fresh manager.
        /// </summary>
        private static ITranslatorManager Manager() => new GlobalizationContainer().Get<ITranslatorManager>();

        [Fact]
        public void PhrasesAreTranslatedFromTheEmbeddedLanguageFiles()
        {
            var manager = Manager();
            var english = manager.GetTranslator(LanguageEnum.en);
            Assert.Equal("File", AppLang.File.ToTranslatable().Translate(english));
            Assert.Equal("Home", english.Translate(AppLang.Home));
            Assert.Equal("Datei", AppLang.File.ToTranslatable().Translate(manager.GetTranslator(LanguageEnum.de)));
            // The supported languages are compared as an ordered sequence, so a change in their
            // order also fails this assertion.
            Assert.Equal(new[] { LanguageEnum.en, LanguageEnum.fi, LanguageEnum.no, LanguageEnum.da, LanguageEnum.de, LanguageEnum.fr, LanguageEnum.pl },
                manager.GetSupportedLanguages());
        }

        [Fact]
        public void PhraseThatNoFileHoldsComesBackAsItsOriginal()
        {
            var english = Manager().GetTranslator(LanguageEnum.en);
            // When no language file has an entry for the phrase, the translator returns the phrase
            // text unchanged instead of failing.
            Assert.Equal("Riskbedömning", english.Translate(AppLang.Risk_assessment));
            Assert.Equal("Utskrift", AppLang.Print_out.ToTranslatable().Translate(english));
        }

        [Fact]
        public void LanguageCodesAreParsedAndNamed()
        {
            Assert.Equal(LanguageEnum.fi, LanguageHelper.ParseLanguageCode("FI", true));
            Assert.Equal(LanguageHelper.DEFAULT_LANGUAGE, LanguageHelper.ParseLanguageCode("xx", false));
            // xUnit's Assert.Throws matches the exact exception type, so the strict parse must
            // throw a plain Exception and not a subclass of it.
            Assert.Throws<Exception>(() => LanguageHelper.ParseLanguageCode("xx", true));
            Assert.Equal("pl", LanguageHelper.GetLegacyLanguageCode(LanguageEnum.pl));
            Assert.Equal("Tyska", LanguageHelper.GetLanguageName(LanguageEnum.de).ToString());
        }

        [Fact]
        public void FindPhrasesListsTaggedStringsOutsideComments()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            // Only literals that hold ¤ outside a comment are expected back. The escaped quotes in
            // b must come back unescaped.
            File.WriteAllLines(Path.Combine(dir, "Demo.cs"), new[]
            {
                "namespace Demo.Space",
                "{",
                "    string a = \"Hej¤hälsning\" + \"ingen sol\"; // \"Kommentar¤\"",
                "    string b = \"Säg \\\"hej\\\"¤\";",
                "}",
            });
            var found = LanguageUtil.FindPhrases(dir, new VeryTemporaryStartupFeedback());
            Directory.Delete(dir, true);
            Assert.Equal(new[] { "Hej¤hälsning", "Säg \"hej\"¤" }, found.Select(x => x.Phrase));
            Assert.Equal("Demo.Space", found[0].AssumedNamespace);
            // Row counts from zero: the first phrase is on the file's third line, which is index
            // 2.
            Assert.Equal(2, found[0].Row);
        }
    }
}
