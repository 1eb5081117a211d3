/*
 * Runs the document forms and exports outside WPF against a DocumentsContainer that also holds the
 * translator manager and the Swedish translator. xUnit creates a new instance for each test, so
 * each test gets its own GUID-named temp folder and its own container, and Dispose deletes both.
 * New must be called before a test touches a document. The tests cover the MD2006 declaration form
 * reading and writing document fields, the measure-plan Excel export reached through
 * ExcelExportBase's non-public members, and the raw text export.
 */
using System;
using System.IO;
using System.Linq;
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Tests.Documents;
using Seldavio.Tests.Globalization;
using Seldavio.Toolbox;
using System.Collections.Generic;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using Seldavio.Services;
using Seldavio.Services.Meta;
using Seldavio.Toolbox.Excel;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Exports;
using Seldavio.UI.Wpf.Exports.Excel;
using Seldavio.UI.Wpf.Exports.Text;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.GenericForms;
using Seldavio.UI.Wpf.ReadModel;
using Xunit;

namespace Seldavio.Tests.UiLogic
{
    public sealed class DocumentFormsAndExportsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));
        private readonly DocumentsContainer container = new();

        public DocumentFormsAndExportsTests()
        {
            Directory.CreateDirectory(dir);
            // The translator manager comes from a separate GlobalizationContainer. Registering
            // both it and the sv translator lets providers built below reach ITranslator through
            // the container.
            var translators = new GlobalizationContainer().Get<ITranslatorManager>();
            container.RegisterInstance(translators);
            container.RegisterInstance(translators.GetTranslator(LanguageEnum.sv));
        }

        public void Dispose()
        {
            container.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The only answer is where to save the new file, dir/&lt;provider id&gt;.seldavio.
        /// GetOrThrow turns a failed schema lookup or document creation into an exception, so a
        /// test fails at once.
        /// </summary>
        private IEditorContent New(string schemaProvider)
        {
            var answers = new AnswerCollection(new[] { new Answer("qid_pathForNewFile", Path.Combine(dir, schemaProvider + ".seldavio"), false) }, true);
            var schema = container.Get<IRiskItemsSchemaManager>().GetCurrent(schemaProvider).GetOrThrow();
            return container.Get<IDocumentService>().New(schema, answers, null).GetOrThrow();
        }

        /// <summary>
        /// Searches every section in order and takes the first field whose translated title matches
        /// exactly. First throws InvalidOperationException if no field has that title.
        /// </summary>
        private static IFormField Field(IForm form, string title) => form.Sections.SelectMany(x => x.Fields).First(x => x.Title?.Translate(null) == title);

        [Fact]
        public void MD2006DeclarationOfIncorporationShowsAndEditsTheDocumentsFields()
        {
            using var content = New(MD2006RiskItemsSchema.ID);
            var document = content.Document;
            document.MachineryDirective = true;
            document.MachineryDirectiveOption = MachineryDirectiveType.PartOfMachinery;
            document.ManufacturerCompany = "Verkstad AB";
            document.VerifiedNonharmonizedStandardsAndSpecifications = "ISO 13849-1";
            // The provider is built directly instead of resolved, with the translator passed as a
            // late lookup.
            IDeclarationFormProvider provider = new MD2006DeclarationFormProvider(container.GetContainer<ITranslator>());

            var form = provider.GetDeclarationForm(document).Value;
            Assert.Equal("FÖRSÄKRAN FÖR INBYGGNAD AV EN DELVIS FULLBORDAD MASKIN", form.Title.Translate(null));
            Assert.Equal("Verkstad AB", Field(form, "Företag").Value);
            Assert.False(Field(form, "Representant").Visible);
            Assert.True(form.Sections.Single(x => x.Title?.Translate(null) == "Följande andra standarder och specifikationer har tillämpats").Visible);
            var parts = Field(form, "Tillämpliga delar");
            Assert.True(parts.Visible);
            // Writing the form field must write through to the document property.
            parts.Value = "1.1.2, 1.3";
            Assert.Equal("1.1.2, 1.3", document.Declaration2BAppropriateParts);

            using var eu2023 = New(EU2023SchemaProvider.ID);
            // A document of another schema gives an unsuccessful result rather than an exception.
            Assert.False(provider.GetDeclarationForm(eu2023.Document).Success);
        }

        // In the program the editor's visible parts come from 007; here every part of the schema is shown.
        private sealed class AllTypesVisible : IRiskItemsSchemaVisibleSupportProvider
        {
            /// <summary>
            /// Returns every type of the schema, so the export sees all risk items.
            /// </summary>
            public IReadOnlyList<RiskItemTypeId> GetVisibleRiskItemTypes(IRiskItemsSchema schema, IEditorContent editorContent) => schema.RiskItemTypes.Select(x => x.Id).ToArray();
        }

        // The export window (WPF) takes the chosen columns' cells row by row into ExcelUtil; the test does the same.
        [Fact]
        public void MeasurePlanExportWritesEachMeasureAsARowOfTheExcelFile()
        {
            using var content = New(EU2023SchemaProvider.ID);
            // New only creates the risk source; Add puts it in the collection. Measures are
            // created and added the same way.
            var source = content.Document.RiskItemCollections.First().Items.First().RiskSources.New();
            content.Document.RiskItemCollections.First().Items.First().RiskSources.Add(source);
            source.Source = "Hydraulcylinder";
            var measure = source.Measures.New();
            source.Measures.Add(measure);
            measure.MeasureText = "Tvåhandsmanöver";

            // The export provider needs these registrations. The preferences stub from
            // UITranslatorTests starts in German.
            container.RegisterInstance(new AllTypesVisible());
            container.RegisterInstance(new UITranslatorTests.Preferences());
            container.Register(typeof(UITranslator));
            IExportProvider provider = new MeasurePlanExcelExportProvider(container.GetContainer<IDocumentService>(), container.GetContainer<IPropertyMetadataResolverManager>(),
                container.Get<IDispatcher>(), container.Get<IUITranslator>(), container.Get<IUserHostVariableService>());
            // Single fails unless this document offers exactly one export.
            var export = provider.GetAvailableExports(content).Single();

            // Call invokes a non-public instance method declared on ExcelExportBase on the export
            // object. Key reads each column object's Key property.
            object Call(string method, params object[] args) => typeof(ExcelExportBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(export, args);
            string Key(object column) => (string)column.GetType().GetProperty("Key").GetValue(column);
            var columns = ((System.Collections.IEnumerable)Call("GetAvailableColums")).Cast<object>().ToArray();
            // Asks for an export set over every available column, passing an empty string as the
            // first argument.
            var set = Call("GetExportSet", string.Empty, columns.Select(Key).ToArray());
            var rows = (System.Collections.IEnumerable)set.GetType().GetProperty("Rows").GetValue(set);
            var getCellText = typeof(ExcelExportBase).GetNestedType("IExportRow", BindingFlags.NonPublic).GetMethod("GetCellText");
            // Builds one string array per row with one cell per column, in column order, using the
            // non-public row interface's GetCellText.
            var cells = rows.Cast<object>().Select(row => columns.Select(c => (string)getCellText.Invoke(row, new object[] { Key(c) })).ToArray()).ToArray();

            var file = Path.Combine(dir, "measures.xlsx");
            // Every column gets width 20, and each cell text becomes a cell of the written sheet.
            ExcelUtil.WriteDocument(file, new SimpleExcelSheet(columns.Select(_ => new SimpleExcelColumn(20)).ToList(),
                cells.Select(r => new SimpleExcelRow(r.Select(x => new SimpleExcelCell(x, true)).ToArray())).ToList()));

            // One risk source with one measure must give exactly one row.
            Assert.Single(cells);
            using var excel = SpreadsheetDocument.Open(file, false);
            // The check reads the workbook's shared string table, so both texts are expected to be
            // stored there.
            var strings = excel.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements().Select(x => x.InnerText).ToList();
            Assert.Contains("Tvåhandsmanöver", strings);
            Assert.Contains("Hydraulcylinder", strings);
        }

        [Fact]
        public void RawTextExportListsEveryDocumentValueUnderItsPath()
        {
            using var content = New(MD2006RiskItemsSchema.ID);
            content.Document.MachineType = "Kantpress\nKP 200";

            // The value's "\n" is expected to come out as separate lines, each indented six spaces
            // under the property's path line. If the path line were missing, IndexOf would give -1
            // and the check would read the first two lines instead.
            var lines = RawTextExporter.Export(content.Document, content.ImmutableDataManager).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            var at = Array.IndexOf(lines, "ISeldavioDocument.MachineType");
            Assert.Equal(new[] { "      Kantpress", "      KP 200" }, lines.Skip(at + 1).Take(2));
            Assert.Contains("ISeldavioDocument.LogoImage", lines);
        }
    }
}
