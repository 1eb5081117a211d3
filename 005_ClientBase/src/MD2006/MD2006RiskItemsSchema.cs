/*
 * Serves the md2006 schema in each question version listed in QUESTIONS_VERSIONS. All versions
 * share one set of type schemas and differ only in their id. ReadCodes maps LegacyLegalTextCode
 * entries to legal text entries by code prefix. LegalTextRiskItemsSchema.Build then turns those
 * entries into type schemas, and the three AFS 2023:11 schemas are appended to the result.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Document.Model.AFS2023;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization.Text;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.MD2006
{
    /// <summary>
    /// Maskindirektivet 2006/42/EG (bilaga I, MD1-MD6) med användning av arbetsutrustning
    /// (AFS 2006:4, 2009/104/EG och AFS 2023:11). Texterna är <see cref="LegacyLegalTextCode"/>
    /// (samma texter som <see cref="MD2006Text"/>); varje frågas id är dess kod.
    /// Riskposter i MD1-MD6 har avsnittsnumret som id, övriga typens namn och numret.
    /// </summary>
    [AutoRegister]
    public sealed class MD2006RiskItemsSchema : IRiskItemsSchemaProvider
    {
        public const string ID = "md2006";

        public static readonly TString DISPLAY_NAME = AppLang._2006_42_EC_MD.ToTranslatable();

        /// <summary>
        /// Frågeversionerna, äldst först. Dokument utan version har den första.
        /// </summary>
        private static readonly string[] QUESTIONS_VERSIONS = { "2011-08-19", "2021-02-04" };

        /// <summary>
        /// A code must start with one of these prefixes followed by a space or a dot, or First in
        /// ReadCodes throws. "MD" codes have no fixed type: they take "MD" plus their first number
        /// part.
        /// </summary>
        private static readonly (string Prefix, RiskItemTypeId Type)[] PREFIXES =
        {
            ("MR IA", DefaultRiskItemTypes.USE_OF_WE_AFS_IA),
            ("MR A", DefaultRiskItemTypes.USE_OF_WE_AFS_A),
            ("MR B", DefaultRiskItemTypes.USE_OF_WE_AFS_B),
            ("MRD Article", DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES),
            ("MRD II", DefaultRiskItemTypes.USE_OF_WE_DIR_2),
            ("MRD I", DefaultRiskItemTypes.USE_OF_WE_DIR_1),
            ("MD", null),
        };

        /// <summary>
        /// Shared by every question version. MD types get no id prefix and the others their item id
        /// and a space. Number 1.1.2 is therefore id "1.1.2" in an MD type, and the item id
        /// followed by " 1.1.2" elsewhere.
        /// </summary>
        private static readonly System.Lazy<IReadOnlyList<IRiskItemTypeSchema>> typeSchemas = new(() =>
            LegalTextRiskItemsSchema.Build(ID, ReadCodes(), x => x.ItemId.StartsWith("MD") ? string.Empty : x.ItemId + " ").Concat(new[] { Afs2023_11.AfsSchema, Afs2023_11.AfsSchemaA1, Afs2023_11.AfsSchemaA2 }).ToArray());

        private static readonly IReadOnlyDictionary<string, System.Lazy<IRiskItemsSchema>> schemas =
            QUESTIONS_VERSIONS.ToDictionary(x => x, x => new System.Lazy<IRiskItemsSchema>(() => CreateSchema(x)));

        public static RiskItemsSchemaId GetRiskItemsSchemaId(string questionsVersion) => new(ID, questionsVersion);

        /// <summary>
        /// Koderna som rader: "MD 1.1.2.1 : 1.0" blir fråga 1.1.2.1 (hela numret) i avsnitt 1.1.2 av typ MD1. Av en kod i flera
        /// versioner gäller den senaste; huvudrubriken för en typ ("MD 1. header") är typens namn och ingen rubrik.
        /// </summary>
        private static IEnumerable<LegalTextEntry> ReadCodes()
        {
            var latest = new Dictionary<string, (string Code, string Text)>();
            foreach (var code in LegacyLegalTextCode.Codes.Where(x => !string.IsNullOrEmpty(x.Value)))
            {
                latest[code.Key.Substring(0, code.Key.LastIndexOf(" : "))] = (code.Key, code.Value);
            }

            foreach (var item in latest)
            {
                var (prefix, type) = PREFIXES.First(x => item.Key.StartsWith(x.Prefix + " ") || item.Key.StartsWith(x.Prefix + "."));
                var (number, kind) = LegalTextEntry.ParseNumber(item.Key.Substring(prefix.Length));
                if (type == null)
                {
                    var part = number.Split('.')[0];
                    if (!DefaultRiskItemTypes.types.ContainsKey("MD" + part) || (kind == LegalTextKind.Title && number == part))
                    {
                        continue;
                    }

                    type = DefaultRiskItemTypes.types["MD" + part].Id;
                }
                else if (kind == LegalTextKind.Title && number.Length == 0 && item.Key.EndsWith(" header"))
                {
                    continue;
                }

                yield return new LegalTextEntry(type, number, kind, item.Value.Code, item.Value.Text);
            }
        }

        private static IRiskItemsSchema CreateSchema(string questionsVersion) =>
            new LegalTextRiskItemsSchema(
                GetRiskItemsSchemaId(questionsVersion),
                DISPLAY_NAME,
                LegacyLegalTextCode.Codes.First(x => x.Key == "MD Appendix I header : 1.0").Value.ToTranslatable(),
                0,
                DefaultRiskItemTypes.ALL_DEFAULT_TYPES,
                typeSchemas.Value);

        string IProvider.ProviderId => ID;

        /// <summary>
        /// Only the newest version, the last in QUESTIONS_VERSIONS, is offered for new documents,
        /// and GetCurrent and QueryUpdateVersion name the same one. GetSchema still opens any
        /// listed version.
        /// </summary>
        IReadOnlyList<IRiskItemsSchema> IRiskItemsSchemaProvider.GetCreatable() => new[] { schemas[QUESTIONS_VERSIONS.Last()].Value };

        OperationResult<IRiskItemsSchemaId> IRiskItemsSchemaProvider.GetCurrent() =>
            ((IRiskItemsSchemaId)GetRiskItemsSchemaId(QUESTIONS_VERSIONS.Last())).AsSuccess();

        OperationResult<IRiskItemsSchema> IRiskItemsSchemaProvider.GetSchema(IRiskItemsSchemaId id) =>
            id.ProviderId == ID && schemas.TryGetValue(id.Version, out var schema)
                ? schema.Value.AsSuccess()
                : ("Unknown schema " + id.ProviderId + "." + id.Version).DontTranslate().AsFail<IRiskItemsSchema>();

        OperationResult<IRiskItemsSchemaId> IRiskItemsSchemaProvider.QueryUpdateVersion(IRiskItemsSchemaId currentSchemaId,
            IReadOnlyList<string> ignoredQuestionIds, IAnswerCollection answers) =>
            ((IRiskItemsSchemaId)GetRiskItemsSchemaId(QUESTIONS_VERSIONS.Last())).AsSuccess();
    }
}
