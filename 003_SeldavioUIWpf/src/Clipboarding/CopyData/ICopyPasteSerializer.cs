namespace Seldavio.UI.Wpf.Clipboarding.CopyData
{
    /// <summary>
    /// A serializer for copy-paste operations; the types it handles are given by the
    /// <see cref="ICopyPasteSerializer{T}"/> interfaces it implements.
    /// </summary>
    public interface ICopyPasteSerializer
    {
    }
}
