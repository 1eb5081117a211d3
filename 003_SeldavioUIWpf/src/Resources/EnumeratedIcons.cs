/*
 * Converts between IconEnum values and icon identifiers tagged with the provider id
 * "EnumeratedIcons". GetIconId stores the enum name as the item id. GetIcon parses that name back
 * and fetches the icon from IconResources. None maps to IconId.Empty, and GetIcon fails on it, as
 * it does on any name that does not parse.
 */
using System;
using System.Windows;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.UserFunctions;

using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using System.Drawing.Imaging;

namespace Seldavio.UI.Wpf.Resources
{
    [AutoRegister]
    public sealed class EnumeratedIcons : IIconProvider, IProvider
    {
        string IProvider.ProviderId { get { return ID;  } }
        private const string ID = "EnumeratedIcons";

        public static IconId GetIconId(IconEnum icon)
        {
            if (icon != IconEnum.None)
            {
                return new IconId(ID, icon.ToString());
            }
            return IconId.Empty;
        }

        ITryResult<IIcon> IIconProvider.GetIcon(IconId id)
        {
            if (Enum.TryParse<IconEnum>(id.ItemId, out var icon) && icon != IconEnum.None)
            {
                return TryResult<IIcon>.GetSuccess(IconResources.GetIcon(icon));
            }

            return TryResult<IIcon>.Fail;
        }
    }
}
