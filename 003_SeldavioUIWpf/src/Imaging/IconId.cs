using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Imaging;

/// <summary>
/// Identifies an icon: the id of its <see cref="IIconProvider"/> and the icon's id within it.
/// </summary>
public sealed class IconId : CompoundIdBase
{
    public IconId(string providerId, string itemId) : base(providerId, itemId) { }

    public static readonly IconId Empty = new IconId(string.Empty, string.Empty);
}
