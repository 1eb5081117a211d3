/*
 * Shows two risk items schemas as one. Identity, name, description and initial state all come from
 * the main schema, but the type list and each type's items and headers are combined from both
 * schemas. All merging happens once in the constructor, and lookups then read the stored
 * dictionary.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.Schema;

[RefactorNote("Implementationer borde inte ligga i ett namespace som heter .Model")]
public sealed class SchemaMerger : IRiskItemsSchema
{
    private readonly IRiskItemsSchema mainSchema;
    /// <summary>
    /// The main schema's types come first, then the included schema's types. The list is not
    /// de-duplicated, so a type id found in both schemas appears twice.
    /// </summary>
    private readonly IReadOnlyList<IRiskItemType> mergedTypes;
    private readonly IReadOnlyDictionary<RiskItemTypeId, IRiskItemTypeSchema> itemsByType;

    public SchemaMerger( IRiskItemsSchema mainSchema,
                         IRiskItemsSchema includeTypesAndItemsFrom,
                         int sortOrder)
    {
        this.mainSchema = mainSchema;
        this.SortOrder = sortOrder;
        this.mergedTypes = mainSchema.RiskItemTypes.Concat(includeTypesAndItemsFrom.RiskItemTypes)
                                                    .ToArray();
        // The dictionary is keyed with IdComparer, so type ids are looked up through that
        // comparer.
        var itemsByType = new Dictionary<RiskItemTypeId, IRiskItemTypeSchema>( IdComparer<RiskItemTypeId>.Instance );

        // For each type, the main schema's items and headers come before the included schema's. A
        // duplicated type id is computed the same way both times, so the second assignment
        // replaces the entry with identical content.
        foreach( var type in this.mergedTypes )
            itemsByType[ type.Id ] = new RiskItemTypeSchema
                ( type.Id,
                    mainSchema.GetRiskSchemaOfType( type.Id ).RiskItems
                              .Concat( includeTypesAndItemsFrom.GetRiskSchemaOfType( type.Id ).RiskItems )
                              .ToArray(),
                    mainSchema.GetRiskSchemaOfType( type.Id ).Headers
                              .Concat( includeTypesAndItemsFrom.GetRiskSchemaOfType( type.Id ).Headers )
                              .ToArray()
                );

        this.itemsByType = itemsByType;
    }

    public int SortOrder { get; }

    TString IRiskItemsSchema.Name => this.mainSchema.Name;

    TString IRiskItemsSchema.DisplayName => this.mainSchema.DisplayName;

    IRiskItemsSchemaId IRiskItemsSchema.Id => this.mainSchema.Id;

    IRiskItemsSchemaInitState IRiskItemsSchema.InitialSchemaState => this.mainSchema.InitialSchemaState;

    IReadOnlyList<IRiskItemType> IRiskItemsSchema.RiskItemTypes => this.mergedTypes;

    TString IRiskItemsSchema.Description => this.mainSchema.Description;

    IRiskItemTypeSchema IRiskItemsSchema.GetRiskSchemaOfType( RiskItemTypeId typeId )
    {
        // A type that neither schema listed gives an empty type schema instead of a failure.
        return this.itemsByType.TryGetValue( typeId, out var result )
                    ? result
                    : RiskItemTypeSchema.GetEmpty( typeId );
    }
}
