/*
 * Extension methods that treat the alert flag enum as a bit mask: test a flag, list the flags set
 * in a mask, set or clear one flag, and map a single flag to a display color. ToArray and
 * SetAlertFlag both rely on HasAlertFlag.
 */
namespace Seldavio.UI.Wpf.ReadModel;

using System.Collections.Generic;
using System.Linq;

using Seldavio.Toolbox.Collections;
using Seldavio.Document.Model;

using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

public static class AlertFlagExtensions
{
    public static bool HasAlertFlag(this SeldavioDocument.AlertFlagEnum mask, SeldavioDocument.AlertFlagEnum flag)
    {
        return mask.HasFlag(flag);
    }

    /// <summary>
    /// Walks every defined enum value except None and keeps the ones set in the mask, in the order
    /// EnumUtil returns them. For example, a mask of Red|Green yields a list holding Red and Green.
    /// </summary>
    public static IReadOnlyList<SeldavioDocument.AlertFlagEnum> ToArray(this SeldavioDocument.AlertFlagEnum mask)
    {
        return EnumUtil.GetValues<SeldavioDocument.AlertFlagEnum>()
                    .Where(x => x is not SeldavioDocument.AlertFlagEnum.None && mask.HasAlertFlag(x))
                    .EnsureList();
    }

    public static SeldavioDocument.AlertFlagEnum SetAlertFlag(this SeldavioDocument.AlertFlagEnum mask, SeldavioDocument.AlertFlagEnum flag, bool value)
    {
        if (mask.HasAlertFlag(flag))
        {
            if (!value)
            {
                // Subtraction clears the flag's bits here because HasFlag has just confirmed that
                // every one of those bits is set in the mask.
                return (SeldavioDocument.AlertFlagEnum)(mask - flag); 
            }
        }
        else
        {
            if (value)
            {
                return mask | flag; 
            }
        }

        return mask; 
    }

    public static Color GetColor(this SeldavioDocument.AlertFlagEnum flag)
    {
        switch (flag)
        {
            case SeldavioDocument.AlertFlagEnum.Red:
                return Colors.Red;
            case SeldavioDocument.AlertFlagEnum.Yellow:
                return Colors.Yellow; 
            case SeldavioDocument.AlertFlagEnum.Green:
                return Colors.Green;
            // Any value other than exactly Red, Yellow or Green gets Transparent, including None
            // and a combined mask such as Red|Green.
            default:
                return Colors.Transparent; 
        }
    }
}
