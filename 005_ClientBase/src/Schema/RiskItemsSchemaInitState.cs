using System;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.Schema
{
    /// <summary>
    /// Schematyp för riskposter.
    /// </summary>
    /// <param name="InitialSchemaState">Data som ska fyllas i i dokumentet från början.</param>
    public sealed record RiskItemsSchemaInitState(
        TString Name,
        TString DisplayName,
        TString Description,
        DataValue[] InitialSchemaState
    ) : IRiskItemsSchemaInitState
    {
        /// <summary>
        /// Ett tomt initialtillstånd.
        /// </summary>
        public static readonly IRiskItemsSchemaInitState Empty = new RiskItemsSchemaInitState(null, null, null, Array.Empty<DataValue>());
    }
}
