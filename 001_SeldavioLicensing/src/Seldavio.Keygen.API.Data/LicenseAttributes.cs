/*
 * Immutable record holding one license's settings, limits, usage count and check-in state as
 * positional properties.
 */
using System;
using System.Collections.Generic;

namespace Seldavio.Keygen.API.Data
{
    /// <summary>
    /// Expiry and the timestamp fields stay unparsed strings, and the Max limits are nullable ints.
    /// </summary>
    public record LicenseAttributes (String Name, String Key, String Expiry, LicenseStatus Status, long Uses, bool Protected, String? Version, bool Suspended, bool Floating, String? Scheme, bool Encrypted, bool Strict, int? MaxMachines, int? MaxProcesses, int? MaxCores, int? MaxUses, bool RequireHeartbeat, bool RequireCheckIn, String? LastValidated, String? LastCheckOut, String? LastCheckIn, String? NextCheckIn, Dictionary<String, String>? Metadata, String? Created, String? Updated);
}
