/*
 * Shows a risk items schema reduced to a chosen set of risk item types, while name, id,
 * description and initial state still come from the source schema.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.Schema;

[RefactorNote("Implementationer borde inte ligga i ett namespace som heter .Model")]
public sealed class SchemaSubset : IRiskItemsSchema
{
    private readonly HashSet<RiskItemTypeId> typesToIncludeHashset;
    private readonly IRiskItemsSchema source;

    public SchemaSubset( IRiskItemsSchema source, IReadOnlyList<RiskItemTypeId> typesToInclude, int sortOrder )
    {
        // Duplicate ids in typesToInclude collapse into a single set entry, and the set compares
        // them through IdComparer.
        this.typesToIncludeHashset = typesToInclude.ToHashSet(IdComparer<RiskItemTypeId>.Instance);
        this.source = source;
        this.SortOrder = sortOrder;
        // The source's type order is kept. Ids that the source does not list are left out of
        // RiskItemTypes even though they are in the set.
        this.RiskItemTypes = source.RiskItemTypes.Where( x => typesToIncludeHashset.Contains( x.Id ) )
                                       .ToArray();
    }
		
    TString IRiskItemsSchema.Name => source.Name;

    TString IRiskItemsSchema.DisplayName => source.DisplayName;

    IRiskItemsSchemaId IRiskItemsSchema.Id => source.Id;

    IRiskItemsSchemaInitState IRiskItemsSchema.InitialSchemaState => source.InitialSchemaState;

    public IReadOnlyList<IRiskItemType> RiskItemTypes { get; }

    TString IRiskItemsSchema.Description => source.Description;

    public int SortOrder { get; }

    IRiskItemTypeSchema IRiskItemsSchema.GetRiskSchemaOfType( RiskItemTypeId typeId )
    {
        // A type in the set is passed to the source even when the source did not list it, and any
        // type outside the set gets an empty type schema.
        return typesToIncludeHashset.Contains( typeId )
                    ? source.GetRiskSchemaOfType( typeId )
                    : RiskItemTypeSchema.GetEmpty( typeId );
    }
}
