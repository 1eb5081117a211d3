/*
 * Supplies a fixed set of risk item types under the provider id "defaultTypes", grouped into four
 * directive kinds. The static constructor builds one RType for each id field into
 * ALL_DEFAULT_TYPES, then indexes them by item id in types. Both interface lookups read only from
 * that dictionary. Each RType works out its framework name and editor header from its
 * DirectiveReferenceType when it is constructed. Asking for an item id that is not in the
 * dictionary gives a failed result, not an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using static Seldavio.Document.Model.Schema.DirectiveReferenceType;
using AppLang = Seldavio.Globalization.Text.AppLang;

namespace Seldavio.Document.Model.Schema
{
    /// <summary>
    /// Standardtyper för riskposter.
    /// </summary>
    [RefactorNote(
        "Implementationer borde inte ligga i ett namespace som heter .Model"
    )]
    [AutoRegister]
    public sealed class DefaultRiskItemTypes :
        IRiskItemTypeProvider
    {
        /// <summary>
        /// ID för standardtyperna.
        /// </summary>
        public const string ID = "defaultTypes";

        /// <summary>
        /// Standardtyper för riskposter, dvs MD och AFS.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, IRiskItemType> types;

        /// <summary>
        /// De standardtyper som finns.
        /// </summary>
        public static readonly IReadOnlyList<IRiskItemType> ALL_DEFAULT_TYPES;

        /// <summary>
        /// ID för MD1.
        /// </summary>
        public static readonly RiskItemTypeId MD1 = new(ID, nameof(MD1));

        /// <summary>
        /// ID för MD2.
        /// </summary>
        public static readonly RiskItemTypeId MD2 = new(ID, nameof(MD2));

        /// <summary>
        /// ID för MD3.
        /// </summary>
        public static readonly RiskItemTypeId MD3 = new(ID, nameof(MD3));

        /// <summary>
        /// ID för MD4.
        /// </summary>
        public static readonly RiskItemTypeId MD4 = new(ID, nameof(MD4));

        /// <summary>
        /// ID för MD5.
        /// </summary>
        public static readonly RiskItemTypeId MD5 = new(ID, nameof(MD5));

        /// <summary>
        /// ID för MD6.
        /// </summary>
        public static readonly RiskItemTypeId MD6 = new(ID, nameof(MD6));

        /// <summary>
        /// ID för USE_OF_WE_AFS_IA.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_AFS_IA = new(
            ID,
            nameof(USE_OF_WE_AFS_IA)
        );

        /// <summary>
        /// ID för USE_OF_WE_AFS_A.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_AFS_A = new(
            ID,
            nameof(USE_OF_WE_AFS_A)
        );

        /// <summary>
        /// ID för USE_OF_WE_AFS_B.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_AFS_B = new(
            ID,
            nameof(USE_OF_WE_AFS_B)
        );

        /// <summary>
        /// ID för USE_OF_WE_DIR_ARTICLES.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_DIR_ARTICLES = new(
            ID,
            nameof(USE_OF_WE_DIR_ARTICLES)
        );

        /// <summary>
        /// ID för USE_OF_WE_DIR_1.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_DIR_1 = new(
            ID,
            nameof(USE_OF_WE_DIR_1)
        );

        /// <summary>
        /// ID för USE_OF_WE_DIR_2.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_DIR_2 = new(
            ID,
            nameof(USE_OF_WE_DIR_2)
        );

        /// <summary>
        /// RiskItemTypeId AFS 2023:11.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_AFS_2023_11 = new(ID, "AFS_2023_11");

        /// <summary>
        /// RiskItemTypeId AFS 2023:11 bilaga 1.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_AFS_2023_11_A1 = new(ID, "AFS_2023_11_A1");

        /// <summary>
        /// RiskItemTypeId AFS 2023:11 bilaga 2.
        /// </summary>
        public static readonly RiskItemTypeId USE_OF_WE_AFS_2023_11_A2 = new(ID, "AFS_2023_11_A2");

        /// <summary>
        /// Returns ID, which is also the ProviderId half of every RiskItemTypeId declared in this
        /// class.
        /// </summary>
        string IProvider.ProviderId => ID;

        /// <summary>
        /// The lookup uses only riskItemTypeId.ItemId and never compares ProviderId, so an id such
        /// as ("other", "MD1") still returns the MD1 type. On a miss, the message joins both parts,
        /// for example "Unknown risk item type defaultTypes.MD9". It is marked DontTranslate so it
        /// is not treated as translatable text.
        /// </summary>
        OperationResult<IRiskItemType> IRiskItemTypeProvider.GetRiskItemType(
            RiskItemTypeId riskItemTypeId
        ) =>
            types.TryGetValue(riskItemTypeId.ItemId, out var type)
                ? type.AsSuccess()
                : ("Unknown risk item type "
                    + riskItemTypeId.ProviderId
                    + "."
                    + riskItemTypeId.ItemId)
                    .DontTranslate()
                    .AsFail<IRiskItemType>();

        /// <summary>
        /// Returns the dictionary values directly. Dictionary enumeration order is not specified,
        /// so use ALL_DEFAULT_TYPES when declaration order matters.
        /// </summary>
        IEnumerable<IRiskItemType> IRiskItemTypeProvider.GetRiskItemTypes() => types.Values;

        /// <summary>
        /// Static field initializers run before this body, so MD1 and the other id fields are
        /// already set when the array below is built. Any new id field must also get an entry here,
        /// or it can never be looked up.
        /// </summary>
        static DefaultRiskItemTypes()
        {
            // Fifteen entries, one for each id field: six machinery types, three for each of the
            // two work equipment AFS variants, and three for the work equipment directive. Only
            // MD2 passes a shorter name. Every other entry uses its full name as the shorter name.
            ALL_DEFAULT_TYPES = new[]
            {
                new RType(
                    MD1,
                    "Konstruktion och tillverkning¤".ToTranslatable(),
                    MachineryDirective
                ),
                new RType(
                    MD2,
                    "Livsmedel, kosmetik/hygien, läkemedel. Handstyrda maskiner. Träbearbetningsmaskiner. Bekämpningsmedel.¤"
                        .ToTranslatable(),
                    MachineryDirective,
                    "Livsmedel, kosmetik/hygien, läkemedel...¤".ToTranslatable()
                ),
                new RType(
                    MD3,
                    "Särskilda risker som uppstår på grund av mobilitet¤".ToTranslatable(),
                    MachineryDirective
                ),
                new RType(
                    MD4,
                    "Risker i samband med lyft¤".ToTranslatable(),
                    MachineryDirective
                ),
                new RType(
                    MD5,
                    "Maskiner eller relaterade produkter avsedda för arbete under jord¤".ToTranslatable(),
                    MachineryDirective
                ),
                new RType(
                    MD6,
                    "Särskilda risker beroende på lyft av personer¤".ToTranslatable(),
                    MachineryDirective
                ),
                new(
                    USE_OF_WE_AFS_IA,
                    "Arbetsgivarens skyldigheter¤".ToTranslatable(),
                    UseOfWorkEquipmentAFS
                ),
                new(
                    USE_OF_WE_AFS_A,
                    "Tekniska krav (minimikrav)¤".ToTranslatable(),
                    UseOfWorkEquipmentAFS
                ),
                new(
                    USE_OF_WE_AFS_B,
                    "Organisatoriska krav¤".ToTranslatable(),
                    UseOfWorkEquipmentAFS
                ),
                new(
                    USE_OF_WE_DIR_ARTICLES,
                    "Arbetsgivarens skyldigheter¤".ToTranslatable(),
                    UseOfWorkEquipmentDirective
                ),
                new(
                    USE_OF_WE_DIR_1,
                    "Minimikrav¤".ToTranslatable(),
                    UseOfWorkEquipmentDirective
                ),
                new(
                    USE_OF_WE_DIR_2,
                    "Användning av arbetsutrustning¤".ToTranslatable(),
                    UseOfWorkEquipmentDirective
                ),
                new(
                    USE_OF_WE_AFS_2023_11,
                    "Arbetsgivarens skyldigheter¤".ToTranslatable(),
                    UseOfWorkEquipmentAFS2023
                ),
                new(
                    USE_OF_WE_AFS_2023_11_A1,
                    "Tekniska krav (minimikrav)¤".ToTranslatable(),
                    UseOfWorkEquipmentAFS2023
                ),
                new(
                    USE_OF_WE_AFS_2023_11_A2,
                    "Organisatoriska krav¤".ToTranslatable(),
                    UseOfWorkEquipmentAFS2023
                )
            };

            // The key is the item id string, not the field name. For example,
            // USE_OF_WE_AFS_2023_11 is stored under "AFS_2023_11". ToDictionary throws on a
            // duplicate key, so every item id must be unique. A clash would make type
            // initialization fail the first time the class is used.
            types = ALL_DEFAULT_TYPES.ToDictionary(x => x.Id.ItemId, x => x);
        }

        /// <summary>
        /// Immutable implementation of a risk item type. Every property is computed once from the
        /// primary constructor arguments.
        /// </summary>
        private sealed class RType(
            RiskItemTypeId id,
            TString name,
            DirectiveReferenceType directiveReferenceType,
            TString? shorterName = null
        ) : IRiskItemType
        {
            /// <summary>
            /// Maps the directive kind to the name of its legal framework. Any value outside the
            /// four known kinds does not throw. It produces an ERROR text that contains the item
            /// id, for example "ERROR: [UNKNOWN LEGAL FRAMEWORK: MD1]".
            /// </summary>
            public TString LegalFrameworkName { get; } = directiveReferenceType switch
            {
                MachineryDirective => AppLang._2006_42_EC.ToTranslatable(),
                UseOfWorkEquipmentAFS => "AFS 2006:4".ToTranslatable(),
                UseOfWorkEquipmentDirective => "2009/104/EG¤".ToTranslatable(),
                UseOfWorkEquipmentAFS2023 => "AFS 2023:11".ToTranslatable(),
                _ => ("ERROR: [UNKNOWN LEGAL FRAMEWORK: " + id.ItemId + "]").ToTranslatable()
            };

            /// <summary>
            /// Uses the same mapping as LegalFrameworkName, except that MachineryDirective gets an
            /// annex heading instead of the framework name. The other three kinds repeat their
            /// framework name, and the fallback is the same ERROR text.
            /// </summary>
            public TString EditorHeader { get; } = directiveReferenceType switch
            {
                MachineryDirective => "Bilaga I – Grundläggande hälso- och säkerhetskrav¤".ToTranslatable(),
                UseOfWorkEquipmentAFS => "AFS 2006:4".ToTranslatable(),
                UseOfWorkEquipmentDirective => "2009/104/EG¤".ToTranslatable(),
                UseOfWorkEquipmentAFS2023 => "AFS 2023:11".ToTranslatable(),
                _ => ("ERROR: [UNKNOWN LEGAL FRAMEWORK: " + id.ItemId + "]").ToTranslatable()
            };

            /// <summary>
            /// Keeps the full id, including its ProviderId. The dictionary key is taken only from
            /// its ItemId.
            /// </summary>
            public RiskItemTypeId Id { get; } = id;

            public TString Name { get; } = name;

            /// <summary>
            /// Falls back to name when no shorter name is given. For example, MD1 passes none, so
            /// its ShorterName is its full Name, while MD2 gets its truncated text.
            /// </summary>
            public TString ShorterName { get; } = shorterName ?? name;

            /// <summary>
            /// Stored unchanged. It is the same value that both switch expressions above use to
            /// choose their text.
            /// </summary>
            public DirectiveReferenceType DirectiveReferenceType { get; } = directiveReferenceType;
        }
    }
}
