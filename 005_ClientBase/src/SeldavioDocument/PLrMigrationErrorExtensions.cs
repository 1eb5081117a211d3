using Seldavio.Toolbox.Serialization;
using System.Collections.Generic;

namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Innehåller metoder för att hämta fel vid migreringen.
    /// </summary>
    public static class PLrMigrationErrorExtensions
    {
        /// <summary>
        /// Hämtar alla migreringsfel för <paramref name="document"/>.
        /// </summary>
        public static IReadOnlyList<PLrMigrationError> GetPLrMigrationErrors(this ISeldavioDocument document)
        {
            // Null, empty or whitespace-only JSON means no recorded errors; only non-blank text is
            // deserialized.
            if (!string.IsNullOrWhiteSpace(document.MigrationErrorIssueI365Json))
                return JSon.FromJson<PLrMigrationError[]>(document.MigrationErrorIssueI365Json);

            // Returns an empty list, never null, so callers can enumerate directly.
            return new PLrMigrationError[0];
        }
    }
}
