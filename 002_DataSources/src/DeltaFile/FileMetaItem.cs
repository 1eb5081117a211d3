namespace Seldavio.Data.DeltaFile
{
    /// <summary>
    /// A file meta information item, stored as generic key-value pair.
    /// </summary>
    /// <param name="Key">Gets the meta data item key.</param>
    /// <param name="Value">Gets the meta data item value.</param>
    public sealed record FileMetaItem(string Key, string Value);
}
