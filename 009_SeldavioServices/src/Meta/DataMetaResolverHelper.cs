/*
 * Builds change descriptions for booleans, collection items and other values that a formatter
 * manager can render. Each method pairs a before text and an after text with a translatable
 * sentence that names the data, and returns them together in one DataDeltaMetadata. The methods
 * are static and share no state.
 */
using Seldavio.Data.Contract;
using Seldavio.Data.Meta;
using Seldavio.Toolbox;

namespace Seldavio.Services.Meta;

public static class DataMetaResolverHelper
{
    /// <summary>
    /// For true, the before text is empty and the after text is the data name; for false the two
    /// are swapped, so the name always sits on the side where the option is selected.
    /// </summary>
    public static IDataDeltaMetadata GetBooleanDeltaMeta(IDataMetadata dataMetadata, TString dataName, bool value) {
        return value
            ? new DataDeltaMetadata(dataMetadata, TString.Empty, dataName, "\"[ARG0]\" vald¤".ToTranslatable(dataName))
            : new DataDeltaMetadata(dataMetadata, dataName, TString.Empty, "\"[ARG0]\" bortvald¤".ToTranslatable(dataName));
    }

    public static IDataDeltaMetadata GetCollectionDelta(IDataMetadata dataMetadata, object previous, object next) {

        // Collection item headers are checked first. An Index of -1 on the new header means
        // removal, and a valid index on both the old and new headers means a move. Any other
        // header means an item was added.
        if(CollectionItemHeaderProperty.IsHeader(next, out var collectionItemHeaderProperty)) {
            if(collectionItemHeaderProperty.Index == -1) {
                return new DataDeltaMetadata(dataMetadata, "Befintlig¤".ToTranslatable(), "Borttagen¤".ToTranslatable(), "Element i \"[ARG0]\" har tagits bort¤".ToTranslatable(dataMetadata.Name));
            }
            if(CollectionItemHeaderProperty.IsHeader(previous, out var prevCollectionHeaderProperty) && prevCollectionHeaderProperty.Index != -1) {
                // Item was just moved around
                return new DataDeltaMetadata(dataMetadata, "Ordning [ARG0]¤".ToTranslatable(prevCollectionHeaderProperty.Index.ToString()), "Ordning [ARG0]¤".ToTranslatable(collectionItemHeaderProperty.Index.ToString()), "[ARG0] flyttades till position [ARG1]¤".ToTranslatable(dataMetadata.Name, collectionItemHeaderProperty.Index.ToString().DontTranslate()));

            }
            return new DataDeltaMetadata(dataMetadata, TString.Empty, "Tillagd¤".ToTranslatable(), "Element har lagts till i  \"[ARG0]\"¤".ToTranslatable(dataMetadata.Name));
        }
        // Values that are not headers fall back to their ToString text, with null becoming empty,
        // and are marked as not to be translated.
        var previousCastValue = previous == null ? TString.Empty : previous.ToString().DontTranslate();
        var nextCastValue = next == null ? TString.Empty : next.ToString().DontTranslate();
        return new DataDeltaMetadata(dataMetadata, previousCastValue, nextCastValue, "Ändringar i samligen  \"[ARG0]\"¤".ToTranslatable(dataMetadata.Name));

    }

    public static IDataDeltaMetadata GetDefaultDeltaMeta(IDataMetadata dataMetadata, object previous, object next, IDataValueFormatterManager formatterManager) {
        var previousText = previous == null
            ? TString.Empty
            : formatterManager.FormatValue(new DataValue(dataMetadata.Id, previous.GetType(), previous));
        var nextText = next == null
            ? TString.Empty
            : formatterManager.FormatValue(new DataValue(dataMetadata.Id, next.GetType(), next));
        // An empty previous text, whether from null or from a formatter that yields nothing,
        // selects the shorter set-to wording, which takes only the name and the new text.
        TString text;
        if(previousText.IsNullOrEmpty())
            text = "[ARG0] sattes till \"[ARG1]\"¤".ToTranslatable(dataMetadata.Name, nextText);
        else
            text = TString.Create("[ARG0] ändringar från \"[ARG1]\" till \"[ARG2]\"¤", new[] { dataMetadata.Name, previousText, nextText });
        return new DataDeltaMetadata(dataMetadata, previousText, nextText, text);
    }
}
