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
using Seldavio.UI.Wpf.Exports.Text;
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
            container.RegisterInstance(new GlobalizationContainer().Get<ITranslatorManager>().GetTranslator(LanguageEnum.sv));
        }

        public void Dispose()
        {
            container.Dispose();
            Directory.Delete(dir, true);
        }

        private IEditorContent New(string schemaProvider)
        {
            var answers = new AnswerCollection(new[] { new Answer("qid_pathForNewFile", Path.Combine(dir, schemaProvider + ".seldavio"), false) }, true);
            var schema = container.Get<IRiskItemsSchemaManager>().GetCurrent(schemaProvider).GetOrThrow();
            return container.Get<IDocumentService>().New(schema, answers, null).GetOrThrow();
        }

        private static IFormField Field(IForm form, string title) => form.Sections.SelectMany(x => x.Fields).First(x => x.Title?.Translate(null) == title);

        [Fact]
        public void MD2006DeclarationOfIncorporationShowsAndEditsTheDocumentsFields()
        {
            using var content = New(MD2006RiskItemsSchema.ID);
            var document = content.Document;
            document.MachineryDirective = true;
            document.MachineryDirectiveOption = MachineryDirectiveType.PartOfMachinery;
            document.ManufacturerCompany = "Verkstad AB";
            IDeclarationFormProvider provider = new MD2006DeclarationFormProvider(container.GetContainer<ITranslator>());

            var form = provider.GetDeclarationForm(document).Value;
            Assert.Equal("FÖRSÄKRAN FÖR INBYGGNAD AV EN DELVIS FULLBORDAD MASKIN", form.Title.Translate(null));
            Assert.Equal("Verkstad AB", Field(form, "Företag").Value);
            Assert.False(Field(form, "Representant").Visible);
            var parts = Field(form, "Tillämpliga delar");
            Assert.True(parts.Visible);
            parts.Value = "1.1.2, 1.3";
            Assert.Equal("1.1.2, 1.3", document.Declaration2BAppropriateParts);

            using var eu2023 = New(EU2023SchemaProvider.ID);
            Assert.False(provider.GetDeclarationForm(eu2023.Document).Success);
        }

        [Fact]
        public void RawTextExportListsEveryDocumentValueUnderItsPath()
        {
            using var content = New(MD2006RiskItemsSchema.ID);
            content.Document.MachineType = "Kantpress\nKP 200";

            var lines = RawTextExporter.Export(content.Document, content.ImmutableDataManager).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            var at = Array.IndexOf(lines, "ISeldavioDocument.MachineType");
            Assert.Equal(new[] { "      Kantpress", "      KP 200" }, lines.Skip(at + 1).Take(2));
            Assert.Contains("ISeldavioDocument.LogoImage", lines);
        }
    }
}
