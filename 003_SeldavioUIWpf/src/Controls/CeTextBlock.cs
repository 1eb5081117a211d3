/*
 * Provides a non-focusable, wrapping text block styled from a theme element. A variant remembers
 * its untranslated source text so it can re-translate itself when the UI language changes.
 */
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Themes;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.Controls
{
    public class CeTextBlock : TextBlock
    {
        public CeTextBlock(Themes.CeVisualElement visualElement, string text = "")
        {
            Focusable = false;
            var style = WpfStylist.VisualTheme.GetStyle(visualElement);

            TextWrapping = TextWrapping.Wrap;
            this.SetTextBlockStyledText(text);

            this.SetMaxMinSize(style);
            this.SetFontAndForeground(style);
        }

        /// <summary>
        /// Hides the base Text so assignments go through SetTextBlockStyledText, the same path the
        /// constructor uses; a write through a TextBlock-typed reference goes to the base property
        /// instead.
        /// </summary>
        public new string Text
        {
            get => base.Text;
            set => this.SetTextBlockStyledText(value);
        }
    }

    public sealed class CeTextBlockTranslatable : CeTextBlock, ITranslatableContent
    {
        private Toolbox.TString source; //This is the un-translated source
        private IUITranslator translator;

        /// <summary>
        /// The initial text is translated before the base constructor runs; UpdateLanguage repeats
        /// the translation through the Text setter.
        /// </summary>
        public CeTextBlockTranslatable(Themes.CeVisualElement visualElement, Toolbox.TString source, IUITranslator translator) : base(visualElement, source.Translate(translator))
        {
            this.source = source;
            this.translator = translator;
        }

        public void UpdateLanguage()
        {
            Text = source.Translate(translator);
        }

    }
}
