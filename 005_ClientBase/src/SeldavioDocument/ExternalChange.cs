namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Information returned during edit preparation, if edits will be possible after being externally changed (and what entity changed it).
    /// </summary>
    public sealed record ExternalChange(string ChangedBy);
}
