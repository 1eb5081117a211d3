using System.Collections.Generic;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.Schema
{
    /// <summary>
    /// Identitet för ett riskpostschema: leverantör och version.
    /// </summary>
    public interface IRiskItemsSchemaId
    {
        /// <summary>
        /// With Version this identifies a schema. The manager picks the provider by ProviderId.
        /// </summary>
        string ProviderId { get; }

        string Version { get; }
    }

    /// <summary>
    /// Ett schema med riskposter, uppdelade per riskposttyp.
    /// </summary>
    public interface IRiskItemsSchema
    {
        IRiskItemsSchemaId Id { get; }

        TString Name { get; }

        TString DisplayName { get; }

        TString Description { get; }

        int SortOrder { get; }

        IRiskItemsSchemaInitState InitialSchemaState { get; }

        IReadOnlyList<IRiskItemType> RiskItemTypes { get; }

        IRiskItemTypeSchema GetRiskSchemaOfType(RiskItemTypeId typeId);
    }

    /// <summary>
    /// Data som fylls i i ett nytt dokument som skapas på schemat.
    /// </summary>
    public interface IRiskItemsSchemaInitState
    {
        TString Name { get; }

        TString DisplayName { get; }

        TString Description { get; }

        DataValue[] InitialSchemaState { get; }
    }

    /// <summary>
    /// Items point to headers by HeaderId, and headers point to their parents by ParentId.
    /// SchemaHeaderId.Empty marks the top level.
    /// </summary>
    public interface IRiskItemTypeSchema
    {
        RiskItemTypeId TypeId { get; }

        IReadOnlyList<ISchemaRiskItem> RiskItems { get; }

        IReadOnlyList<ISchemaHeader> Headers { get; }
    }

    public interface ISchemaRiskItem
    {
        SchemaRiskItemId Id { get; }

        /// <summary>
        /// May be empty. DisplayNumber says whether to show it.
        /// </summary>
        string Number { get; }

        TString Name { get; }

        TString Description { get; }

        bool DisplayNumber { get; }

        RiskItemTypeId RiskItemType { get; }

        SchemaHeaderId HeaderId { get; }

        IReadOnlyList<ISchemaQuestion> Questions { get; }

        ITryResult<IDirectiveInformation> GetDirectiveInformation(string languageCode);
    }

    public interface ISchemaQuestion
    {
        string Number { get; }

        /// <summary>
        /// The manager indexes questions by this id per schema version, and a repeated id resolves
        /// to the last occurrence.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Header rows sit among the questions and count toward their index.
        /// </summary>
        bool IsHeader { get; }

        TString Text { get; }
    }

    public interface ISchemaHeader
    {
        SchemaHeaderId Id { get; }

        SchemaHeaderId ParentId { get; }

        string Number { get; }

        TString Name { get; }

        SchemaPartType PartType { get; }

        SchemaHeaderType HeaderType { get; }
    }

    public enum SchemaPartType
    {
        Mandatory,
        Optional,
        Action,
    }

    public enum SchemaHeaderType
    {
        Default,
        TableOfContents,
    }

    public interface IDirectiveInformation
    {
        string Title { get; }

        bool ShowAvailableLanguages { get; }

        IReadOnlyList<DirectiveInformationItem> Items { get; }
    }

    public enum DirectiveInformationContentEnum
    {
        Text,
        Html,
    }

    /// <summary>
    /// Det regelverk en riskposttyp hör till.
    /// </summary>
    public enum DirectiveReferenceType
    {
        MachineryDirective,
        UseOfWorkEquipmentAFS,
        UseOfWorkEquipmentDirective,
        UseOfWorkEquipmentAFS2023,
    }

    public interface IRiskItemType
    {
        RiskItemTypeId Id { get; }

        TString Name { get; }

        TString ShorterName { get; }

        TString LegalFrameworkName { get; }

        TString EditorHeader { get; }

        DirectiveReferenceType DirectiveReferenceType { get; }
    }

    public interface IRiskItemTypeProvider : IProvider
    {
        OperationResult<IRiskItemType> GetRiskItemType(RiskItemTypeId riskItemTypeId);

        IEnumerable<IRiskItemType> GetRiskItemTypes();
    }

    [SingletonService]
    public interface IRiskItemTypeManager
    {
        OperationResult<IRiskItemType> GetRiskItemType(RiskItemTypeId id);

        IReadOnlyList<IRiskItemType> GetRiskItemTypes();
    }

    public interface IRiskItemsSchemaProvider : IProvider
    {
        /// <summary>
        /// Schemas new documents can be created on. The manager merges the lists of all providers.
        /// </summary>
        IReadOnlyList<IRiskItemsSchema> GetCreatable();

        OperationResult<IRiskItemsSchemaId> GetCurrent();

        OperationResult<IRiskItemsSchema> GetSchema(IRiskItemsSchemaId id);

        /// <summary>
        /// Returns the schema id a document on currentSchemaId should move to, which may be the
        /// current one.
        /// </summary>
        OperationResult<IRiskItemsSchemaId> QueryUpdateVersion(IRiskItemsSchemaId currentSchemaId, IReadOnlyList<string> ignoredQuestionIds, IAnswerCollection answers);
    }

    [SingletonService]
    public interface IRiskItemsSchemaManager
    {
        IReadOnlyList<IRiskItemsSchema> GetCreatable();

        OperationResult<IRiskItemsSchemaId> GetCurrent(string schemaProviderId);

        /// <summary>
        /// Fails when the schema cannot be loaded or has no question with that id.
        /// </summary>
        OperationResult<QuestionHierarchy> GetQuestionHierarchy(IRiskItemsSchemaId schemaId, string questionId);

        OperationResult<IRiskItemsSchema> GetSchema(IRiskItemsSchemaId id);

        OperationResult<ISchemaRiskItem> GetSchemaRiskItem(IRiskItemsSchemaId schemaId, SchemaRiskItemId itemId);

        OperationResult<IRiskItemsSchemaId> QueryUpdateVersion(IRiskItemsSchemaId currentSchemaId, IReadOnlyList<string> ignoredQuestionIds, IAnswerCollection answers);
    }
}
