/*
 * Turns flat legal text registers into risk item schemas. ParseNumber reads each code into a
 * section number and a kind. Build groups the entries by risk item type and makes each section
 * that owns questions a risk item and each titled section without questions a header. It links
 * both to the nearest enclosing header. LegalTextRiskItemsSchema itself only holds the resulting
 * type schemas and looks them up by type id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.Schema
{
    /// <summary>
    /// Vad en lagtext (en rad i ett textregister) är i schemat.
    /// </summary>
    internal enum LegalTextKind
    {
        Title,
        Description,
        QuestionHeader,
        Question,
    }

    /// <summary>
    /// En rad ur ett lagtextregister: avsnittsnummer (t.ex. "1.1.2"), vad raden är, frågans id och texten.
    /// </summary>
    internal sealed record LegalTextEntry(RiskItemTypeId Type, string Number, LegalTextKind Kind, string QuestionId, string Text)
    {
        /// <summary>
        /// Tolkar "1.1.2", "1.1.2 title", "1.1.2.desc", "1.2.5 subheader1", "1.2.5.qh1", "4.4.2.1a" osv.
        /// Ger numret och vad raden är.
        /// </summary>
        public static (string Number, LegalTextKind Kind) ParseNumber(string code)
        {
            // Splitting on both dots and spaces, with empty parts removed, makes "1.1.2.desc" and
            // "1.1.2 desc" read alike and drops any leading separator.
            var parts = code.Split(new[] { '.', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var last = parts.Length > 0 ? parts[parts.Length - 1] : string.Empty;
            if (last.Length > 0 && char.IsDigit(last[0]))
            {
                return (string.Join(".", parts), LegalTextKind.Question);
            }

            // Otherwise the last part is a keyword and the rest is the number. An empty code gives
            // an empty number, because Take with a negative count takes nothing.
            var number = string.Join(".", parts.Take(parts.Length - 1));
            if (last == "header" || last == "title")
            {
                return (number, LegalTextKind.Title);
            }

            if (last == "desc" || last == "description")
            {
                return (number, LegalTextKind.Description);
            }

            // Any other keyword, such as "subheader1" or "qh1", marks a header row among the
            // questions: "1.2.5 subheader1" gives number 1.2.5.
            return (number, LegalTextKind.QuestionHeader);
        }
    }

    /// <summary>
    /// Ett riskpostschema uppbyggt av lagtexter: ett avsnitt med frågor blir en riskpost,
    /// ett avsnitt utan egna frågor blir en rubrik.
    /// </summary>
    internal sealed class LegalTextRiskItemsSchema : IRiskItemsSchema
    {
        private readonly IReadOnlyDictionary<RiskItemTypeId, IRiskItemTypeSchema> schemaByType;

        public LegalTextRiskItemsSchema(IRiskItemsSchemaId id, TString name, TString description, int sortOrder,
            IReadOnlyList<IRiskItemType> riskItemTypes, IReadOnlyList<IRiskItemTypeSchema> typeSchemas)
        {
            Id = id;
            Name = name;
            Description = description;
            SortOrder = sortOrder;
            RiskItemTypes = riskItemTypes;
            InitialSchemaState = new RiskItemsSchemaInitState(name, name, description, Array.Empty<DataValue>());
            // Each type may appear only once, since ToDictionary throws on a duplicate id.
            schemaByType = typeSchemas.ToDictionary(x => x.TypeId, x => x, IdComparer<RiskItemTypeId>.Instance);
        }

        public IRiskItemsSchemaId Id { get; }

        public TString Name { get; }

        public TString DisplayName => Name;

        public TString Description { get; }

        public int SortOrder { get; }

        public IRiskItemsSchemaInitState InitialSchemaState { get; }

        public IReadOnlyList<IRiskItemType> RiskItemTypes { get; }

        /// <summary>
        /// A type with no schema here gets an empty type schema rather than a failure.
        /// </summary>
        public IRiskItemTypeSchema GetRiskSchemaOfType(RiskItemTypeId typeId) =>
            schemaByType.TryGetValue(typeId, out var schema) ? schema : RiskItemTypeSchema.GetEmpty(typeId);

        /// <summary>
        /// Bygger riskposterna och rubrikerna för varje typ, i nummerordning. Frågorna behåller textregistrets ordning.
        /// Riskpostens och rubrikens id är <paramref name="idPrefix"/> för typen följt av numret.
        /// </summary>
        public static IReadOnlyList<IRiskItemTypeSchema> Build(string providerId, IEnumerable<LegalTextEntry> entries, Func<RiskItemTypeId, string> idPrefix)
        {
            var result = new List<IRiskItemTypeSchema>();
            foreach (var type in entries.GroupBy(x => x.Type, IdComparer<RiskItemTypeId>.Instance))
            {
                // Within a type, a later title or description for the same number replaces an
                // earlier one.
                var titles = new Dictionary<string, string>();
                var descriptions = new Dictionary<string, string>();
                var questions = new Dictionary<string, List<ISchemaQuestion>>();
                foreach (var entry in type)
                {
                    switch (entry.Kind)
                    {
                        case LegalTextKind.Title:
                            titles[entry.Number] = entry.Text;
                            break;
                        case LegalTextKind.Description:
                            descriptions[entry.Number] = entry.Text;
                            break;
                        default:
                            var isHeader = entry.Kind == LegalTextKind.QuestionHeader;
                            var cut = entry.Number.LastIndexOf('.');
                            var owner = isHeader ? entry.Number : cut < 0 ? string.Empty : entry.Number.Substring(0, cut);
                            var number = isHeader ? string.Empty : entry.Number;
                            if (!questions.TryGetValue(owner, out var list))
                            {
                                questions[owner] = list = new List<ISchemaQuestion>();
                            }

                            // Appended in entry order, which is the order the questions keep.
                            list.Add(new LegalTextQuestion(number, entry.QuestionId, isHeader, entry.Text.ToTranslatable()));
                            break;
                    }
                }

                // Titles of sections that own questions become risk item names; only the remaining
                // titles become headers.
                var headerNumbers = new HashSet<string>(titles.Keys.Where(x => !questions.ContainsKey(x)));
                var prefix = idPrefix(type.Key);
                // Finds the nearest enclosing header by trimming the number one part at a time.
                // For 1.2.5 it tries 1.2, then 1, passing over any that is a risk item. It gives
                // an empty header id when none matches or the number has no dot.
                SchemaHeaderId ParentHeader(string number)
                {
                    for (var cut = number.LastIndexOf('.'); cut > 0; cut = number.LastIndexOf('.', cut - 1))
                    {
                        if (headerNumbers.Contains(number.Substring(0, cut)))
                        {
                            return new SchemaHeaderId(providerId, prefix + number.Substring(0, cut));
                        }
                    }

                    return SchemaHeaderId.Empty;
                }

                var headers = headerNumbers.OrderBy(x => x, NumberComparer.Instance)
                    .Select(x => (ISchemaHeader)new SchemaHeader(new SchemaHeaderId(providerId, prefix + x), ParentHeader(x), x,
                        titles[x].ToTranslatable(), SchemaPartType.Mandatory, SchemaHeaderType.Default))
                    .ToArray();

                // One risk item per section that owns questions, in number order. A section
                // without a title is named by its number, and the empty section for dotless
                // questions gets DisplayNumber false.
                var items = questions.Keys.OrderBy(x => x, NumberComparer.Instance)
                    .Select(x => (ISchemaRiskItem)new LegalTextRiskItem(
                        new SchemaRiskItemId(providerId, prefix + x),
                        x,
                        (titles.TryGetValue(x, out var title) ? title : x).ToTranslatable(),
                        descriptions.TryGetValue(x, out var description) ? description.ToTranslatable() : TString.Empty,
                        x.Length > 0,
                        type.Key,
                        ParentHeader(x),
                        questions[x]))
                    .ToArray();

                result.Add(new RiskItemTypeSchema(type.Key, items, headers));
            }

            return result;
        }

        /// <summary>
        /// Jämför avsnittsnummer del för del: "1.2" före "1.10", "5a" efter "5".
        /// </summary>
        private sealed class NumberComparer : IComparer<string>
        {
            public static readonly NumberComparer Instance = new();

            public int Compare(string x, string y)
            {
                // Parts are compared by their leading integer, then ordinally on a tie, so 1.2
                // sorts before 1.10 and 5 before 5a. A part with no leading digits counts as -1
                // and sorts first, which puts the empty number before all others. When one number
                // is a prefix of the other, the shorter one sorts first.
                var a = x.Split('.');
                var b = y.Split('.');
                for (int i = 0; i < Math.Min(a.Length, b.Length); ++i)
                {
                    var c = Lead(a[i]).CompareTo(Lead(b[i]));
                    if (c == 0)
                    {
                        c = string.CompareOrdinal(a[i], b[i]);
                    }

                    if (c != 0)
                    {
                        return c;
                    }
                }

                return a.Length.CompareTo(b.Length);
            }

            private static int Lead(string part)
            {
                var digits = new string(part.TakeWhile(char.IsDigit).ToArray());
                return digits.Length == 0 ? -1 : int.Parse(digits);
            }
        }

        private sealed record LegalTextQuestion(string Number, string Id, bool IsHeader, TString Text) : ISchemaQuestion;

        private sealed record LegalTextRiskItem(
            SchemaRiskItemId Id,
            string Number,
            TString Name,
            TString Description,
            bool DisplayNumber,
            RiskItemTypeId RiskItemType,
            SchemaHeaderId HeaderId,
            IReadOnlyList<ISchemaQuestion> Questions) : ISchemaRiskItem
        {
            /// <summary>
            /// Directive information is never available for these items; every language code gets a
            /// failed result.
            /// </summary>
            public ITryResult<IDirectiveInformation> GetDirectiveInformation(string languageCode) => TryResult<IDirectiveInformation>.Fail;
        }
    }
}
