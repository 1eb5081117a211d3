/*
 * Immutable data for a highlight: a caption, a description and a highlight type.
 */
namespace Seldavio.UI.Wpf.Bindings;

public sealed record ContentHighlightInformation(
    string Caption,
    string Description,
    HighlightTypeEnum HighlightType
    ) : IContentHighlightInformation;
