using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf;

/// <summary>
/// Takes an image pasted from the clipboard.
/// </summary>
public interface IImagePasteTarget
{
    ITryResult<ZenonEmpty> PasteImageFromClipboard();
}

/// <summary>
/// Takes no image.
/// </summary>
public sealed class NoopImagePasteTarget : IImagePasteTarget
{
    /// <summary>
    /// The only instance. The private constructor stops any other being made.
    /// </summary>
    public static readonly NoopImagePasteTarget Instance = new();

    private NoopImagePasteTarget() { }

    /// <summary>
    /// Always fails, so callers can treat this as "nothing pasted".
    /// </summary>
    ITryResult<ZenonEmpty> IImagePasteTarget.PasteImageFromClipboard() => TryResult<ZenonEmpty>.Fail;
}
