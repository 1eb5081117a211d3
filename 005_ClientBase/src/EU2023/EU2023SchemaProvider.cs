/*
 * Serves one schema version that joins the EU 2023/1230 annex with the use-of-work-equipment types
 * of the current md2006 schema. The static constructor reads the annex once, by reflection, from
 * the string constants of EU2023Text. It turns top-level titles into risk item types and
 * everything else into legal text entries. The merged schema is built lazily on first request,
 * because it needs the md2006 schema from the schema manager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization.Text;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.EU2023
{
    /// <summary>
    /// Maskinförordningen (EU) 2023/1230, bilaga III, med delarna om användning av arbetsutrustning
    /// (AFS 2006:4, 2009/104/EG och AFS 2023:11). Bilagans texter och frågornas id är <see cref="EU2023Text"/>;
    /// bilagans huvudavsnitt 1-6 är riskposttyperna "EU2023".1-6.
    /// </summary>
    [AutoRegister]
    public sealed class EU2023SchemaProvider : IRiskItemsSchemaProvider, IRiskItemTypeProvider
    {
        public const string ID = "EU2023";

        private const string VERSION = "1.0";

        public static readonly TString EU2023_Name = AppLang._2023_1230_MF.ToTranslatable();

        private static readonly IReadOnlyList<RiskItemTypeId> USE_OF_WORK_EQUIPMENT_TYPES = new[]
        {
            DefaultRiskItemTypes.USE_OF_WE_AFS_IA,
            DefaultRiskItemTypes.USE_OF_WE_AFS_A,
            DefaultRiskItemTypes.USE_OF_WE_AFS_B,
            DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES,
            DefaultRiskItemTypes.USE_OF_WE_DIR_1,
            DefaultRiskItemTypes.USE_OF_WE_DIR_2,
            DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11,
            DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A1,
            DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A2,
        };

        private static readonly IReadOnlyDictionary<string, IRiskItemType> types;

        private static readonly IReadOnlyList<LegalTextEntry> entries;

        private readonly IC<IRiskItemsSchemaManager> schemaManager;

        private readonly System.Lazy<IRiskItemsSchema> schema;

        static EU2023SchemaProvider()
        {
            // Only const fields count, and each must hold a string. The key is the part after the
            // "¤§" marker, and only keys starting with "EU2023:" are kept. The rest of the key is
            // parsed, so "EU2023:1.2.3" becomes a question and "EU2023:1 title" the title of
            // section 1. The whole constant stays as the text.
            var texts = typeof(EU2023Text).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(x => x.IsLiteral)
                .Select(x => (string)x.GetRawConstantValue())
                .Select(x => (Text: x, Key: x.Substring(x.IndexOf("¤§") + 2)))
                .Where(x => x.Key.StartsWith(ID + ":"))
                .Select(x => (x.Text, Parsed: LegalTextEntry.ParseNumber(x.Key.Substring(ID.Length + 1)), x.Key))
                .ToArray();

            // Titles whose number has no dot, such as "1", become risk item types with item id "1"
            // and so on. Two titles for the same top-level number would make ToDictionary throw.
            types = texts.Where(x => x.Parsed.Kind == LegalTextKind.Title && !x.Parsed.Number.Contains("."))
                .Select(x => (IRiskItemType)new EU2023RiskItemType(GetRiskItemTypeId(x.Parsed.Number), x.Text.ToTranslatable()))
                .ToDictionary(x => x.Id.ItemId, x => x);

            // Everything else goes to the type named by the number's first part, top-level
            // descriptions included, so "3.4.1" belongs to type 3.
            entries = texts.Where(x => x.Parsed.Number.Contains(".") || x.Parsed.Kind != LegalTextKind.Title)
                .Select(x => new LegalTextEntry(GetRiskItemTypeId(x.Parsed.Number.Split('.')[0]), x.Parsed.Number, x.Parsed.Kind, x.Key, x.Text))
                .ToArray();
        }

        public EU2023SchemaProvider(IC<IRiskItemsSchemaManager> schemaManager)
        {
            this.schemaManager = schemaManager;
            // Deferred so the schema manager is asked for the md2006 schema only when this schema
            // is first needed; Lazy then reuses the result.
            this.schema = new System.Lazy<IRiskItemsSchema>(CreateSchema);
        }

        public static RiskItemTypeId GetRiskItemTypeId(string number) => new(ID, number);

        public static IRiskItemsSchemaId GetRiskItemsSchemaId() => new RiskItemsSchemaId(ID, VERSION);

        /// <summary>
        /// Bilaga III, följd av delarna om användning av arbetsutrustning ur <see cref="MD2006RiskItemsSchema"/>.
        /// </summary>
        private IRiskItemsSchema CreateSchema()
        {
            // Ids get no prefix, so section "1.2" gets the risk item or header id "1.2"; types are
            // sorted by item id as strings.
            var annex = new LegalTextRiskItemsSchema(
                GetRiskItemsSchemaId(),
                EU2023_Name,
                EU2023Text.APPENDIX_III.ToTranslatable(),
                0,
                types.Values.OrderBy(x => x.Id.ItemId).ToArray(),
                LegalTextRiskItemsSchema.Build(ID, entries, _ => string.Empty));

            // Runs on the first read of schema.Value, from GetCreatable or GetSchema, so problems
            // getting the md2006 schema appear there rather than at construction.
            var md2006 = schemaManager.Instance.GetCurrentSchema(MD2006RiskItemsSchema.ID).GetOrThrow();
            return new SchemaMerger(annex, new SchemaSubset(md2006, USE_OF_WORK_EQUIPMENT_TYPES, 0), 1);
        }

        string IProvider.ProviderId => ID;

        IReadOnlyList<IRiskItemsSchema> IRiskItemsSchemaProvider.GetCreatable() => new[] { schema.Value };

        OperationResult<IRiskItemsSchemaId> IRiskItemsSchemaProvider.GetCurrent() => GetRiskItemsSchemaId().AsSuccess();

        /// <summary>
        /// Only provider EU2023 with version 1.0 is known; anything else gives a failed result with
        /// an untranslated message.
        /// </summary>
        OperationResult<IRiskItemsSchema> IRiskItemsSchemaProvider.GetSchema(IRiskItemsSchemaId id) =>
            id.ProviderId == ID && id.Version == VERSION
                ? schema.Value.AsSuccess()
                : ("Unknown schema " + id.ProviderId + "." + id.Version).DontTranslate().AsFail<IRiskItemsSchema>();

        /// <summary>
        /// Answers version 1.0 whatever the current id, ignored questions or answers.
        /// </summary>
        OperationResult<IRiskItemsSchemaId> IRiskItemsSchemaProvider.QueryUpdateVersion(IRiskItemsSchemaId currentSchemaId,
            IReadOnlyList<string> ignoredQuestionIds, IAnswerCollection answers) => GetRiskItemsSchemaId().AsSuccess();

        /// <summary>
        /// Matches on ItemId alone, e.g. "3" for section 3 of the annex.
        /// </summary>
        OperationResult<IRiskItemType> IRiskItemTypeProvider.GetRiskItemType(RiskItemTypeId riskItemTypeId) =>
            types.TryGetValue(riskItemTypeId.ItemId, out var type)
                ? type.AsSuccess()
                : ("Unknown risk item type " + riskItemTypeId.ProviderId + "." + riskItemTypeId.ItemId).DontTranslate().AsFail<IRiskItemType>();

        IEnumerable<IRiskItemType> IRiskItemTypeProvider.GetRiskItemTypes() => types.Values.OrderBy(x => x.Id.ItemId);

        private sealed class EU2023RiskItemType(RiskItemTypeId id, TString name) : IRiskItemType
        {
            public RiskItemTypeId Id { get; } = id;

            public TString Name { get; } = name;

            public TString ShorterName => Name;

            public TString LegalFrameworkName { get; } = AppLang.Directive_EC_2023.ToTranslatable();

            public TString EditorHeader { get; } = EU2023Text.APPENDIX_III.ToTranslatable();

            public DirectiveReferenceType DirectiveReferenceType => DirectiveReferenceType.MachineryDirective;
        }
    }
}
