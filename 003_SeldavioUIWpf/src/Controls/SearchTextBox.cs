/*
 * Record that bundles the style, tooltip text and search source a search text box needs.
 */
using Seldavio.Services.Searching;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls;

public sealed record SearchTextBoxController(
    ICeElementStyle Style,
    TString ToolTip,
    ISearch SearchSource) : ISearchTextBoxController
{
    TString ISearchTextBoxController.GetTooltip() => ToolTip;
}
