/*
 * Flips an ExpandStateEnum: Expanded becomes Collapsed, and any other value becomes Expanded.
 */
namespace Seldavio.UI.Wpf.Controls;

public static class ExpandStateEnumExtensions
{
    public static ExpandStateEnum Toggle(this ExpandStateEnum state)
    {
        return state == ExpandStateEnum.Expanded
            ? ExpandStateEnum.Collapsed
            : ExpandStateEnum.Expanded;
    }
}
