/*
 * Compares risk items schema ids by value, so two ids with the same ProviderId and Version count
 * as equal whatever their class.
 */
using Seldavio.Toolbox.Objects;

namespace Seldavio.Document.Model.Schema;


public sealed class RiskItemsSchemaIdComparer : EqualityComparerBase<IRiskItemsSchemaId>
{
    public static readonly RiskItemsSchemaIdComparer Instance = new();

    
    private RiskItemsSchemaIdComparer() : base( null )
    {
    }

    protected override bool AreNonNullEqual( IRiskItemsSchemaId x, IRiskItemsSchemaId y )
    {
        // Strings are compared with ordinal, case-sensitive equality.
        return x.ProviderId == y.ProviderId && x.Version == y.Version;
    }

    protected override int GetNonNullHashCode( IRiskItemsSchemaId obj )
    {
        // A null part hashes like an empty string. That is consistent with equality, which never
        // matches null against an empty string.
        var version = obj.Version ?? string.Empty;
        var id = obj.ProviderId ?? string.Empty;
        // XOR makes swapped pairs such as ("a","b") and ("b","a") hash the same, but equality
        // still tells them apart.
        return id.GetHashCode() ^ version.GetHashCode();
    }
}
