/*
 * Builds real documents in a temporary folder through the documents container, then asks printout
 * providers which printouts they offer for them. Those that run without WPF are printed to PDF.
 * Each instance gets its own folder, created in the constructor and removed in Dispose.
 * NewDocument, Print and Text are shared with the printouts part of the class. Print mirrors the
 * print service: it generates each printout's PDF with Swedish settings and merges them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Licensing.Keygen;
using Seldavio.Measures.Editor;
using Seldavio.Printing.DevExpressPdf;
using Seldavio.Printing.Four;
using Seldavio.Printing.Four.Templates;
using Seldavio.Services.Meta;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Tests.Documents;
using Seldavio.Tests.Globalization;
using Seldavio.Tests.Printing;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Xunit;

namespace Seldavio.Tests.Program
{
    public sealed partial class ProgramTests : IDisposable
    {
        // Utan licensserver: ingen licenstagare i sidfoten.
        private sealed class NoLicense : ILicenseService
        {
            /// <summary>
            /// Every member does nothing or returns null or a failure, so printouts see no license.
            /// </summary>
            public void ResetState() { }
            public void RefreshLicenseInfo(bool reset) { }
            public LicenseCheckState GetState() => null;
            public void RegisterCallback(ILicenseServiceStateCallback callback) { }
            public void UnregisterCallback(ILicenseServiceStateCallback callback) { }
            public LicenseKey GetLicenseKey() => null;
            public OperationResult<string> UpdateLicenseKey(LicenseKey key) => OperationResult<string>.GetFail();
        }

        /// <summary>
        /// A unique folder per instance keeps the created document files of different facts apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));
        private readonly DocumentsContainer documents = new();

        public ProgramTests() => Directory.CreateDirectory(dir);

        /// <summary>
        /// The documents container is disposed before the folder and everything in it are deleted.
        /// </summary>
        public void Dispose()
        {
            documents.Dispose();
            Directory.Delete(dir, true);
        }

        private IEditorContent NewDocument(string schemaProvider = null)
        {
            var schemas = documents.Get<IRiskItemsSchemaManager>();
            // With no provider given, the first creatable schema is used. Otherwise that
            // provider's current schema is used, throwing if it has none.
            var schema = schemaProvider is null ? schemas.GetCreatable().First().Id : schemas.GetCurrent(schemaProvider).GetOrThrow();
            // The answer to qid_pathForNewFile places the new document file inside this instance's
            // folder.
            var answers = new AnswerCollection(new[] { new Answer("qid_pathForNewFile", Path.Combine(dir, "maskin.seldavio"), false) }, true);
            var content = ((IDocumentService)documents.Get<IDocumentService>()).New(schema, answers, null).GetOrThrow();
            // The machine type and document id set here are what the printouts' assertions look
            // for.
            content.Document.MachineType = "Kantpress KP-200";
            content.Document.DocumentId = "DOK-17";
            return content;
        }

        // As PrintService does for each chosen printout: its GeneratePrintDocument with the settings, then the PDFs merged.
        private static BinaryPrintDocument Print(IPdfFactory pdfFactory, IReadOnlyList<IPrintout> printouts)
        {
            var settings = FlexiblePrintDocumentSettings.Default with { Language = LanguageEnum.sv };
            var documents = printouts.Select(p =>
            {
                // GeneratePrintDocument is looked up on the printout's base type and invoked with
                // the settings. A printout whose method is not reachable there makes method null
                // and the call throw.
                var method = p.GetType().BaseType!.GetMethod("GeneratePrintDocument", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                return ((OperationResult<BinaryPrintDocument>)method!.Invoke(p, new object[] { settings })).GetOrThrow();
            }).ToArray();
            // The PDFs are merged in the order the printouts are given, throwing on any failure.
            return pdfFactory.MergePdfs(documents).GetOrThrow();
        }

        private static string Text(BinaryPrintDocument pdf) => DevExpressPdfFactoryTests.Text(pdf);

        [Fact]
        public void PrintoutsOfADocumentBecomeOnePdfWithTheDocumentsData()
        {
            var meta = documents.Get<IPropertyMetadataResolverManager>();
            var providers = new IPrintoutProvider[]
            {
                new TechnicalDocumentationPrintoutProvider(new C<IPdfFactory>(pdfFactory), new C<IMessageViewer>(null), new C<IUITranslator>(null), new C<IWpfBinaryPrintDocumentViewerManager>(null),
                    new C<IDispatcher>(new SameThread()), new C<IClientStatusService>(null), new C<IPropertyMetadataResolverManager>(meta), new C<Seldavio.Services.IUserHostVariableService>(null),
                    new C<ITranslatorManager>(translatorManager), new C<ILicenseService>(new NoLicense())),
                new ControlReportPrintoutProvider(new C<IPdfFactory>(pdfFactory), new C<IMessageViewer>(null), new C<IWpfBinaryPrintDocumentViewerManager>(null), new C<IDispatcher>(new SameThread()),
                    new C<IClientStatusService>(null), new C<IUITranslator>(null), new C<Seldavio.Services.IUserHostVariableService>(null), new C<ITranslatorManager>(translatorManager), new C<ILicenseService>(new NoLicense())),
                new CESignPrintoutProvider(new C<IUITranslator>(null), new C<IPdfFactory>(pdfFactory), new C<IMessageViewer>(null), new C<IWpfBinaryPrintDocumentViewerManager>(null),
                    new C<IDispatcher>(new SameThread()), new C<IClientStatusService>(null), new C<Seldavio.Services.IUserHostVariableService>(null), new C<ITranslatorManager>(translatorManager)),
            };
            // The manager asks each provider in turn, so the offered printouts follow the
            // providers' order here.
            IPrintoutManager manager = new PrintoutManager(providers, null);
            var content = NewDocument();

            // A new document with no flags set is offered only one of the three printouts.
            Assert.Single(manager.GetAvailablePrintouts(content));

            content.Document.GenerateControlReport = true;
            content.Document.GenerateCESign = true;
            // Setting the control report and CE sign flags adds only one printout, because the CE
            // sign also needs the machine conditions set below.
            Assert.Equal(2, manager.GetAvailablePrintouts(content).Count);

            // The CE sign only for a new machine under the machinery directive
            content.Document.MachineryDirective = true;
            content.Document.MachineryDirectiveOption = MachineryDirectiveType.NewMachinery;
            var printouts = manager.GetAvailablePrintouts(content);
            Assert.Equal(3, printouts.Count);

            // The CE sign reads its logo through the WPF image helper, which runs on Windows only: the other two are printed here
            var text = Text(Print(pdfFactory, printouts.Take(2).ToArray()));
            Assert.Contains("KP-200", text);
            Assert.Contains("DOK-17", text);
            content.Dispose();
        }
        [Fact]
        public void TheRiskAssessmentIsOfferedOnlyForAMachineUnderTheMachineryDirective()
        {
            // The PDF factory is null because this fact never prints, and only whether the
            // printout is offered is checked.
            IPrintoutProvider provider = new RiskAssessmentPrintoutProvider(new C<IPdfFactory>(null), new C<IMessageViewer>(null), new C<IUITranslator>(null),
                new C<IWpfBinaryPrintDocumentViewerManager>(null), new C<IDispatcher>(new SameThread()), new C<IClientStatusService>(null),
                new C<IPropertyMetadataResolverManager>(documents.Get<IPropertyMetadataResolverManager>()), new C<IRiskItemsSchemaManager>(documents.Get<IRiskItemsSchemaManager>()),
                new C<Seldavio.Services.IUserHostVariableService>(null), new C<ITranslatorManager>(translatorManager), new C<ILicenseService>(new NoLicense()));
            var content = NewDocument();
            // A new document not marked as a machine under the directive is offered no risk
            // assessment.
            Assert.Empty(provider.GetAvailablePrintouts(content));

            content.Document.MachineryDirective = true;
            content.Document.MachineryDirectiveOption = MachineryDirectiveType.NewMachinery;
            // Its PDF draws the risk matrices with WPF, which does not run here: that it is offered is what is checked
            Assert.Single(provider.GetAvailablePrintouts(content));
            content.Dispose();
        }
    }
}
