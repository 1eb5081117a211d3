/*
 * Prints single printouts of a new machine document and checks the document's values in the
 * extracted PDF text. Each fact builds one printout, through its provider or by reflection, and
 * prints it through the shared Print helper or straight through the PDF factory. The factory and
 * translator manager are built lazily once and shared by all facts. Document creation, the
 * temporary folder and NoLicense come from the other part of ProgramTests.
 */
using System;
using System.Linq;
using System.Reflection;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Wizard;
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Printing.Four.Templates;
using Seldavio.Services.Meta;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Tests.Globalization;
using Seldavio.Tests.Printing;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Wizards;
using Xunit;

namespace Seldavio.Tests.Program
{
    // The printouts whose document is built without WPF. Risk assessment, measures and the CE sign are not here: under Mono
    // their GetDocumentData reaches WPF types (SILRiskGrid : Border, WpfStylist's System.Windows.Media.Color, ImageViewExtensions.GetImageDataOrNull's BitmapSource).
    public sealed partial class ProgramTests
    {
        // One of each for these tests (the class's tests run one after another)
        private static readonly Lazy<IPdfFactory> pdf = new(() => new PrintingContainer().Get<IPdfFactory>());
        /// <summary>
        /// The translator manager comes from the globalization container and gives the Swedish
        /// translator and translated headings below.
        /// </summary>
        private static readonly Lazy<ITranslatorManager> translators = new(() => new GlobalizationContainer().Get<ITranslatorManager>());
        private IPdfFactory pdfFactory => pdf.Value;
        private ITranslatorManager translatorManager => translators.Value;

        /// <summary>
        /// Marks the document as a new machine under the machinery directive, which is the
        /// condition the CE sign and risk assessment printouts are offered on.
        /// </summary>
        private IEditorContent NewMachine(string schemaProvider = null)
        {
            var content = NewDocument(schemaProvider);
            content.Document.MachineryDirective = true;
            content.Document.MachineryDirectiveOption = MachineryDirectiveType.NewMachinery;
            return content;
        }

        // The 2006/42/EG form; the EU2023 form lists its modules as ComboItem, which holds a WPF BitmapSource.
        [Fact]
        public void TheDeclarationOfConformityPrintsTheDocumentsManufacturer()
        {
            var translator = new C<ITranslator>(translatorManager.GetTranslator(LanguageEnum.sv));
            IPrintoutProvider provider = new DeclarationOfConformityPrintoutProvider(
                new C<IDeclarationFormManager>(new DeclarationFormManager(new IDeclarationFormProvider[] { new MD2006DeclarationFormProvider(translator) })),
                new C<IPdfFactory>(pdfFactory), new C<IMessageViewer>(null), new C<IWpfBinaryPrintDocumentViewerManager>(null), new C<IDispatcher>(new SameThread()),
                new C<IClientStatusService>(null), new C<Seldavio.Services.IUserHostVariableService>(null), new C<IUITranslator>(null), new C<ITranslatorManager>(translatorManager), new C<ILicenseService>(new NoLicense()));
            // The MD2006 schema provider picks the 2006/42/EG declaration form. The using disposes
            // the document when the fact ends.
            using var content = NewMachine(MD2006RiskItemsSchema.ID);
            content.Document.GenerateDeclaration = true;
            content.Document.ManufacturerCompany = "Verkstad AB";

            var text = Text(Print(pdfFactory, provider.GetAvailablePrintouts(content)));
            Assert.Contains("Verkstad AB", text);
            // "KP-200" comes from the machine type "Kantpress KP-200" that NewDocument sets, and
            // it is a separate word in the extracted text.
            Assert.Contains("KP-200", text);
        }

        // Whether it is offered is asked of LiftingEquipmentTestReportControl (a WPF UserControl): the printout that GetAvailablePrintouts makes is made here.
        [Fact]
        public void TheLiftingEquipmentReportPrintsTheTestData()
        {
            using var content = NewMachine();
            content.Document.LiftingEquipmentTestReport.MaximumLoad = "2500 kg";
            // The printout type is a non-public nested class, so it is found by name. Renaming it
            // makes type null and CreateInstance throw.
            var type = typeof(LiftingEquipmentPrintoutProvider).GetNestedType("LiftingEquipmentReportPrintout", BindingFlags.NonPublic);
            // The arguments must match the nested type's constructor position by position. A
            // change to that constructor makes CreateInstance fail, with no compile error.
            var printout = (IPrintout)Activator.CreateInstance(type, content, "Provningsprotokoll för lyftutrustning".ToTranslatable(), 700, pdfFactory, null, null, null,
                translatorManager, new SameThread(), null, null, new NoLicense());

            var text = Text(Print(pdfFactory, new[] { printout }));
            Assert.Contains("2500 kg", text);
            Assert.Contains("KP-200", text);
        }

        /// <summary>
        /// Only Documentation is read on the printing path. GetDocument throws and Reset does
        /// nothing.
        /// </summary>
        private sealed class WizardData(IWizardDocumentation documentation) : IWizardData
        {
            public IWizardDocumentation Documentation => documentation;
            public OperationResult<IEditorContent> GetDocument(IAnswerCollection answers) => throw new NotSupportedException();
            public void Reset() { }
        }

        // As its Print does after the settings window: GetDocumentData, then the PDF.
        [Fact]
        public void TheWizardDocumentationPrintsTheWizardsAnswers()
        {
            var printout = new WizardDocumentationPrintoutProvider(new C<IPdfFactory>(pdfFactory), new C<IMessageViewer>(null), new C<IUITranslator>(null),
                new C<IWpfBinaryPrintDocumentViewerManager>(null), new C<IDispatcher>(new SameThread()), new C<IClientStatusService>(null),
                new C<IPropertyMetadataResolverManager>(null), new C<Seldavio.Services.IUserHostVariableService>(null), new C<ITranslatorManager>(translatorManager),
                new C<ILicenseService>(new NoLicense())).GetPrintout();
            var data = new WizardData(new WizardDocumentation { Name = "Svarv", SerialNo = "S-99", Question = "Ombyggnad".DontTranslate(), QuestionDescription = TString.Empty });
            var settings = FlexiblePrintDocumentSettings.Default with { Language = LanguageEnum.sv };

            // GetDocumentData is non-public and called by reflection with the settings and wizard
            // data. Its result is cast to the operation result type that method returns.
            var model = printout.GetType().GetMethod("GetDocumentData", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(printout, new object[] { settings, data });
            var text = Text(pdfFactory.CreatePdf(((OperationResult<FlexiblePrintDocumentModel>)model).GetOrThrow()).GetOrThrow());
            Assert.Contains("Svarv", text);
            Assert.Contains("S-99", text);
        }
    }
}
