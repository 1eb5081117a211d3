using System.Collections.Generic;

namespace Seldavio.Document.Model.Schema
{
    /// <summary>
    /// En post med information om ett direktiv.
    /// </summary>
    public sealed record DirectiveInformationItem(string Title, string Content, DirectiveInformationContentEnum ContentType);

    /// <summary>
    /// Information om ett direktiv med rubrik och poster.
    /// </summary>
    public sealed record DirectiveInformation(string Title, bool ShowAvailableLanguages, IReadOnlyList<DirectiveInformationItem> Items) : IDirectiveInformation;
}
