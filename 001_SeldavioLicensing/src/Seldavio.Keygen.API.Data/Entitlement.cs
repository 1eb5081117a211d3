/*
 * Immutable records holding an entitlement's type, id and attributes.
 */
using System;
using System.Collections.Generic;
namespace Seldavio.Keygen.API.Data
{
    public record Entitlement(String Type, String Id, EntitlementAttributes Attributes);

    /// <summary>
    /// Every attribute is nullable, and timestamps stay unparsed strings.
    /// </summary>
    public record EntitlementAttributes(String? Name, String? Code, String? Created, String? Updated, Dictionary<String, String>? Metadata);
}
