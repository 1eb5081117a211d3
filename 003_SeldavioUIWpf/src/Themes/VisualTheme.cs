/*
 * Theme descriptors: a named theme with its default flag, and an id made of a provider part and an
 * item part.
 */
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Themes
{
    public sealed record VisualTheme(VisualThemeID Id, TString Name, bool IsDefault);
    
    public sealed class VisualThemeID : CompoundIdBase
    {
        public VisualThemeID(string providerId, string itemId) : base(providerId, itemId) { }
    }
}
