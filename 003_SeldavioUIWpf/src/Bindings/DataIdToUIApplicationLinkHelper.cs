using System.Diagnostics.CodeAnalysis;
using Seldavio.Document.Model;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.UI.Wpf.Bindings;

/// <summary>
/// Hjälper med att hitta det innehåll i ett gränssnitt som en <see cref="ApplicationLink"/> beskriver.
/// </summary>
[SuppressMessage("ReSharper", "UseUtf8StringLiterals")]
public sealed class DataIdToUIApplicationLinkHelper
{
    /// <summary>
    /// Hittar modellen som ligger lagrad i <see cref="ApplicationLink.Data"/> som är relevant för den som använder
    /// <see cref="DataIdToUIApplicationLinkHelper"/>.
    /// </summary>
    public static Model Resolve(ApplicationLink Link) => BinarySerializer.FromBytes<Model>(Link.Data);

    /// <summary>
    /// Skapar en model som utgår ifrån <paramref name="documentHandle"/> som refererar till ett dokument som ska öppnas
    /// och <paramref name="dataId"> dataIden</paramref> som identifierar vilken del av dokumentet som det ska göras nåt med.
    /// </summary>
    public static ApplicationLink
        GetLink(
            SeldavioDocument.DocumentHandle documentHandle, DataId dataId, ContentAction action = ContentAction.SetFocus,
            IContentHighlightInformation? contentHighlightInformation = null)
    {
        // Only a Highlight action carries highlight details; for SetFocus the model gets null even
        // when contentHighlightInformation is passed.
        ContentHighlightInformation? cnt = null;
        if (action is ContentAction.Highlight)
        {
            // Missing details fall back to empty caption and description and the default
            // HighlightTypeEnum, so a highlight link always has a complete
            // ContentHighlightInformation.
            cnt = new ContentHighlightInformation(contentHighlightInformation?.Caption ?? string.Empty,
                contentHighlightInformation?.Description ?? string.Empty,
                contentHighlightInformation?.HighlightType ?? default(HighlightTypeEnum));
        }

        // Resolve reads these bytes back with BinarySerializer.FromBytes<Model>, so Model must
        // stay readable by that serializer.
        var link = new Model(documentHandle, dataId, action, cnt);
        // ID tags the link type, and the third argument is the translatable message for when the
        // content is not found.
        return new ApplicationLink(ID, BinarySerializer.ToBytes(link),
            "Kan inte hitta valt innehåll¤".ToTranslatable());
    }

    /// <summary>
    /// Identifierare för denna länk-typ.
    /// </summary>
    public const string ID = "dataToUILink";

    /// <summary>
    /// Hela datamodellen.
    /// </summary>
    /// <param name="Handle">Dokumentets handle.</param>
    /// <param name="DataId">Vilken del av dokumentet som åsyftas.</param>
    /// <param name="Action">Vad som ska göras med delen av dokumentet.</param>
    /// <param name="ContentHighlightInformation">Hjälptext och/eller rubrik som ska visas för markeringen.</param>
    public sealed record Model(
        SeldavioDocument.DocumentHandle Handle, DataId DataId, ContentAction Action,
        ContentHighlightInformation? ContentHighlightInformation);

    ///<summary>
    /// Åtgärden som ska utföras
    ///</summary>
    public enum ContentAction
    {
        ///<summary>Markera innehållet</summary>
        Highlight,

        ///<summary>Fokusera på innehållet</summary>
        SetFocus
    }
}
