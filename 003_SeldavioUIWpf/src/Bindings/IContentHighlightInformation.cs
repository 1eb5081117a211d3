namespace Seldavio.UI.Wpf.Bindings;

public enum HighlightTypeEnum
{
    None,
    HighlightedPersistenceReply
}

/// <summary>
/// What to show on content that is highlighted.
/// </summary>
public interface IContentHighlightInformation
{
    string Caption { get; }
    string Description { get; }
    HighlightTypeEnum HighlightType { get; }
}
