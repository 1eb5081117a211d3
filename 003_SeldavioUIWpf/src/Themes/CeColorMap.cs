namespace Seldavio.UI.Wpf.Themes;

/// <summary>
/// The color pairs of an element, one for each <see cref="WpfControlState"/>.
/// </summary>
public sealed record CeColorMap(ColorPair Default, ColorPair Hot, ColorPair Disabled, ColorPair Selected, ColorPair Clicked, ColorPair HotAndSelected) : ICeColorMap
{
    ColorPair ICeColorMap.Get(WpfControlState state) => state switch
    {
        WpfControlState.Hot => Hot,
        WpfControlState.Disabled => Disabled,
        WpfControlState.Selected => Selected,
        WpfControlState.Clicked => Clicked,
        WpfControlState.HotAndSelected => HotAndSelected,
        _ => Default
    };
}
