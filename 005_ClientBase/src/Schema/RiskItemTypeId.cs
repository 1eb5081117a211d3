/*
 * Identifies a risk item type by a provider id and an item id.
 */
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.Schema;

/// <summary>
/// RiskItemTypeProviderId + risk item type
/// </summary>
public sealed class RiskItemTypeId( string providerId, string itemId ) : CompoundIdBase( providerId, itemId )
{
    /// <summary>
    /// Both parts are empty strings.
    /// </summary>
    public static readonly RiskItemTypeId Empty = new(string.Empty, string.Empty);
}
