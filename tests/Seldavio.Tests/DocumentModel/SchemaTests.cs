/*
 * Loads the document model assembly into an object container and checks the schema manager it
 * provides: which schemas can be created, lookup by provider id and by version, the content of the
 * EU2023 and MD2006 schemas, the part types of the AFS 2023 annex headers, and how SchemaMerger
 * combines subsets. Each test that needs the manager builds and disposes its own container, so no
 * state carries from one test to the next.
 */
using System.Linq;
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Xunit;

namespace Seldavio.Tests.DocumentModel
{
    /// <summary>
    /// Registers types from the assembly holding RiskItemsSchemaManager, which is where the tests
    /// get IRiskItemsSchemaManager.
    /// </summary>
    public sealed class DocumentModelContainer : ObjectContainerBase
    {
        public DocumentModelContainer() : base(true, new[] { typeof(RiskItemsSchemaManager).Assembly }) { }
    }

    public class SchemaTests
    {
        private static IRiskItemsSchemaManager Manager(DocumentModelContainer container) => container.Get<IRiskItemsSchemaManager>();

        [Fact]
        public void ManagerOffersBothSchemasAndResolvesEachById()
        {
            using var container = new DocumentModelContainer();
            var manager = Manager(container);

            // Sorted ordinally so the result does not depend on culture: uppercase E comes before
            // lowercase m, so EU2023 comes first.
            Assert.Equal(new[] { "EU2023", "md2006" }, manager.GetCreatable().Select(x => x.Id.ProviderId).OrderBy(x => x, System.StringComparer.Ordinal));
            Assert.True(manager.GetSchema(EU2023SchemaProvider.GetRiskItemsSchemaId()).IsSuccess());
            // MD2006 schemas are resolved per version date; an unknown date fails instead of
            // falling back to another version.
            Assert.True(manager.GetSchema(MD2006RiskItemsSchema.GetRiskItemsSchemaId("2011-08-19")).IsSuccess());
            Assert.False(manager.GetSchema(MD2006RiskItemsSchema.GetRiskItemsSchemaId("1999-01-01")).IsSuccess());
            // An unknown provider id gives a failed result, not an exception.
            Assert.False(manager.GetCurrent("unknown").IsSuccess());
        }

        [Fact]
        public void EU2023SchemaHoldsAnnexIIIAndTheAfs2023WorkEquipmentPart()
        {
            using var container = new DocumentModelContainer();
            var schema = Manager(container).GetCurrentSchema(EU2023SchemaProvider.ID).GetOrThrow();

            // The empty strings are the two question rows in item 1.2.5 that have no number; the
            // test expects them at exactly these places in the list.
            var annexItem = schema.GetRiskSchemaOfType(EU2023SchemaProvider.GetRiskItemTypeId("1")).RiskItems.Single(x => x.Number == "1.2.5");
            Assert.Equal(new[] { "1.2.5.1", "1.2.5.2", "1.2.5.3", "", "1.2.5.4", "1.2.5.5", "1.2.5.6", "1.2.5.7", "", "1.2.5.8", "1.2.5.9" }, annexItem.Questions.Select(x => x.Number));
            // Compared with IdComparer rather than the header id's own Equals.
            Assert.Equal(new SchemaHeaderId("EU2023", "1.2"), annexItem.HeaderId, IdComparer<SchemaHeaderId>.Instance);

            // Every item of the AFS 2023 A1 part carries this same type instance, and one of them
            // holds question 3.1.13.
            var a1 = schema.GetRiskSchemaOfType(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A1);
            Assert.Contains(a1.RiskItems, x => x.Questions.Any(q => q.Id == "3.1.13"));
            Assert.All(a1.RiskItems, x => Assert.Same(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A1, x.RiskItemType));
            Assert.NotEmpty(schema.GetRiskSchemaOfType(DefaultRiskItemTypes.USE_OF_WE_AFS_A).RiskItems);

            // Looking an item up by schema id and item id returns the very instance the schema
            // holds, not a copy.
            var item = Manager(container).GetSchemaRiskItem(schema.Id, annexItem.Id).GetOrThrow();
            Assert.Same(annexItem, item);
        }

        /// <summary>
        /// Reads the static header list directly; no container is needed.
        /// </summary>
        [Fact]
        public void Afs2023AnnexOneHasItsOptionalPartAndEverythingElseMandatory()
        {
            var headers = Document.Model.AFS2023.Afs2023_11.AfsSchemaA1.Headers;
            Assert.Equal(SchemaPartType.Optional, headers.Single(x => x.Number == "afsA1Header_3").PartType);
            Assert.All(headers.Where(x => x.Number != "afsA1Header_3"), x => Assert.Equal(SchemaPartType.Mandatory, x.PartType));
        }

        [Fact]
        public void MD2006SchemaTakesTheLatestVersionOfEachQuestionCode()
        {
            using var container = new DocumentModelContainer();
            var schema = Manager(container).GetCurrentSchema(MD2006RiskItemsSchema.ID).GetOrThrow();
            var item = schema.GetRiskSchemaOfType(DefaultRiskItemTypes.MD1).RiskItems.Single(x => x.Number == "1.4.1");

            Assert.Contains(item.Questions, x => x.Id == "MD 1.4.1.9 : 2.0");
            Assert.DoesNotContain(item.Questions, x => x.Id == "MD 1.4.1.9 : 1.0");
            Assert.True(item.Questions[0].IsHeader);
        }

        /// <summary>
        /// A merge of an MD2 subset and an MD4 subset lists just those two types, in that order,
        /// and gives the MD4 items unchanged. Asking for MD1 gives an empty list rather than a
        /// failure.
        /// </summary>
        [Fact]
        public void MergedSubsetsKeepOnlyTheirOwnTypes()
        {
            using var container = new DocumentModelContainer();
            IRiskItemsSchema md2006 = Manager(container).GetCurrentSchema(MD2006RiskItemsSchema.ID).GetOrThrow();
            IRiskItemsSchema merged = new SchemaMerger(
                new SchemaSubset(md2006, new[] { DefaultRiskItemTypes.MD2 }, 0),
                new SchemaSubset(md2006, new[] { DefaultRiskItemTypes.MD4 }, 0),
                0);

            Assert.Equal(new[] { DefaultRiskItemTypes.MD2, DefaultRiskItemTypes.MD4 }, merged.RiskItemTypes.Select(x => x.Id));
            Assert.Equal(md2006.GetRiskSchemaOfType(DefaultRiskItemTypes.MD4).RiskItems, merged.GetRiskSchemaOfType(DefaultRiskItemTypes.MD4).RiskItems);
            Assert.Empty(merged.GetRiskSchemaOfType(DefaultRiskItemTypes.MD1).RiskItems);
        }
    }
}
