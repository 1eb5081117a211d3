using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Imaging;

/// <summary>
/// Asks the icon provider that the id names; an unknown icon is empty.
/// </summary>
[AutoRegister]
public sealed class IconManager : IIconManager
{
    private readonly IReadOnlyList<IIconProvider> providers;

    public IconManager(IReadOnlyList<IIconProvider> providers)
    {
        this.providers = providers;
    }

    IIcon IIconManager.GetIcon(IconId id)
    {
        var result = providers.FirstOrDefault(x => x.ProviderId == id.ProviderId)?.GetIcon(id);
        return result != null && result.Success ? result.Value : EmptyIcon.Instance;
    }
}
