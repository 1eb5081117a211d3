/*
 * Drives the new-document wizard's page flow with WizardManager over the program's page providers,
 * each wrapped in Shown. Shown stands in as a page whenever its provider's IsVisible accepts the
 * current wizard data, and logs the provider's short name in pages. Start must run first: it
 * builds the providers and the shared NewDocumentWizardData. Each step sets an answer on that data
 * and then calls Next. The tests then check the logged page order, the summary text, the finished
 * document, and which answers going back resets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Tests.Documents;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Wizards;
using Seldavio.UI.Wpf.Wizards.Abstract;
using Seldavio.UI.Wpf.Wizards.CreateDocument;
using Xunit;

namespace Seldavio.Tests.UiLogic
{
    // The pages themselves are WPF content (not loadable under Mono): WizardManager runs here over the program's page
    // providers, each page standing in as "shown when its provider shows it"; the answers go into the wizard data.
    public sealed class NewDocumentWizardTests : IDisposable
    {
        /// <summary>
        /// A folder is created only by the test that finishes a document, which is why Dispose
        /// checks that it exists.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));

        public void Dispose()
        {
            // Container is a field declared further down; it is created with the test instance.
            container.Dispose();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Page providers take icons through a late lookup; null icons are enough here.
        /// </summary>
        private sealed class NoIcons : IIconManager
        {
            public IIcon GetIcon(IconId id) => null;
        }

        /// <summary>
        /// Acts both as provider and as its own page. Ordinal, the reset flag and Finish are passed
        /// to the real provider. As a page it has no WPF content, always moves to the next step,
        /// and succeeds.
        /// </summary>
        private sealed class Shown : IWizardPageProvider<NewDocumentWizardData>, IWizardProviderPage
        {
            private readonly IWizardPageProvider<NewDocumentWizardData> provider;
            private readonly Func<NewDocumentWizardData, bool> isVisible;
            private readonly List<string> log;

            public Shown(IWizardPageProvider<NewDocumentWizardData> provider, Func<NewDocumentWizardData, bool> isVisible, List<string> log) => (this.provider, this.isVisible, this.log) = (provider, isVisible, log);

            public int Ordinal => provider.Ordinal;
            public bool ShouldResetWizardData => provider.ShouldResetWizardData;
            public OperationResult Finish(NewDocumentWizardData data, Document.Model.SeldavioDocument.ISeldavioDocument target) => provider.Finish(data, target);
            public IWizardPage Page => null;
            public NextWizardStep NextStepType => NextWizardStep.Next;
            public OperationResult Next() => OperationResult.Success;

            /// <summary>
            /// Logs each time a page is handed out, including when stepping back. The name prefix
            /// is stripped, so NewDocumentWizard_TypeOfMachine is logged as TypeOfMachine.
            /// </summary>
            public bool TryGetPage(NewDocumentWizardData data, out IWizardProviderPage page)
            {
                page = isVisible(data) ? this : null;
                if (page != null) log.Add(provider.GetType().Name.Replace("NewDocumentWizard_", ""));
                return page != null;
            }
        }

        private readonly DocumentsContainer container = new();
        private readonly List<string> pages = new();
        private NewDocumentWizardData data;

        private IWizard Start()
        {
            // Registered before the late lookup is taken, so the lookup resolves to NoIcons.
            container.RegisterInstance(new NoIcons());
            var icons = container.GetContainer<IIconManager>();
            var providers = new IWizardPageProvider<NewDocumentWizardData>[]
            {
                new NewDocumentWizard_EntryPoint(icons), new NewDocumentWizard_NewRiskSource(icons), new NewDocumentWizard_NewRisk(icons),
                new NewDocumentWizard_NewRiskSafeguardsSufficient(icons), new NewDocumentWizard_NewRiskSimpleProtectiveDevices(icons),
                new NewDocumentWizard_ExistingRiskIncreased(icons), new NewDocumentWizard_ExistingRiskMeasuresSufficient(icons),
                new NewDocumentWizard_ExistingRiskReducedWithSimpleProtectiveDevices(icons), new NewDocumentWizard_NotSubstansialModificationSummary(icons),
                new NewDocumentWizard_SignificantModificationCheckpoint(icons), new NewDocumentWizard_DateOfCommissioningExistingMachine(icons),
                new NewDocumentWizard_DateOfCommissioningNewMachine(icons), new NewDocumentWizard_TypeOfMachine(icons),
                new NewDocumentWizard_AdditionalRequirementSpecificMachinery(icons), new NewDocumentWizard_UseOfWorkEquipment(icons),
                new NewDocumentWizard_UseOfWorkEquipment2023Options(icons), new NewDocumentWizard_MinimumRequirement(icons),
                new NewDocumentWizard_UseOfWorkEquipment2023AdditionalOptions(icons), new NewDocumentWizard_UseOfWorkEquipmentEC2009AdditionalOptions(icons),
                new NewDocumentWizard_UseOfWorkEquipment2009Options(icons), new NewDocumentWizard_Summary(),
            };
            // Takes IsVisible from whichever of the three base classes the provider derives from.
            // The cast on one arm gives the switch its delegate type, and any other provider type
            // throws ArgumentException with its name.
            var shown = providers.Select(p => new Shown(p, p switch
            {
                WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData> x => x.IsVisible,
                MultiOptionBooleanWizardPageFromAttributes<NewDocumentWizardData> x => x.IsVisible,
                WizzardSummaryPageProviderBase<NewDocumentWizardData> x => (Func<NewDocumentWizardData, bool>)x.IsVisible,
                _ => throw new ArgumentException(p.GetType().Name)
            }, pages)).ToArray();
            data = new NewDocumentWizardData(container.Get<Document.Model.SeldavioDocument.IDocumentService>(), container.Get<IRiskItemsSchemaManager>(), container.Get<IRiskItemTypeManager>());
            // The wizard runs over the wrapped providers and reads and writes the same data object
            // the tests set answers on.
            return ((IWizardManager)new WizardManager(shown)).GetWizard(data);
        }

        /// <summary>
        /// The answer is set before Next, since the next page's visibility is decided from the
        /// data.
        /// </summary>
        private static void Next(IWizard wizard, Action answer)
        {
            answer();
            Assert.True(wizard.Next().IsSuccess());
        }

        /// <summary>
        /// Gives a risk item type's translated name, for comparing with summary lines.
        /// </summary>
        private string TypeName(RiskItemTypeId id) => container.Get<IRiskItemTypeManager>().GetRiskItemType(id).Value.Name.Translate(null);

        [Fact]
        public void NewMachineFrom2027EndsInTheEU2023AnnexWithTheChosenParts()
        {
            var wizard = Start();
            Next(wizard, () => data.EntryPoint = NewDocumentWizard_EntryPoint.OptionsEnum.NewMachine);
            Next(wizard, () => data.DateOfCommissioningNewMachine = NewDocumentWizard_DateOfCommissioningNewMachine.OptionsEnum.LaterThan2027);
            Next(wizard, () => data.TypeOfMachine = NewDocumentWizard_TypeOfMachine.OptionsEnum.Chain);
            Next(wizard, () => data.MachineryMobility = true);
            Next(wizard, () => data.UseOfWorkEquipment = NewDocumentWizard_UseOfWorkEquipment.OptionsEnum.AFS2023);
            Next(wizard, () => data.AFS2023OrganisationalRequirements = true);
            // Six answers visit seven pages; Summary is reached by the last Next.
            // MachineryMobility answers the AdditionalRequirementSpecificMachinery page.
            Assert.Equal(new[] { "EntryPoint", "DateOfCommissioningNewMachine", "TypeOfMachine", "AdditionalRequirementSpecificMachinery", "UseOfWorkEquipment", "UseOfWorkEquipment2023Options", "Summary" }, pages);

            // The summary's first line is the schema name, then one line per chosen type, each
            // split by " – ".
            var summary = data.GetSummary().Translate(null).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(EU2023SchemaProvider.EU2023_Name.Translate(null), summary[0]);
            // The text after " – " (three characters) is the type name; for example "X – Name"
            // gives "Name".
            Assert.Equal(new[] { "1", "3", "4" }.Select(x => TypeName(EU2023SchemaProvider.GetRiskItemTypeId(x))), summary.Skip(1).Take(3).Select(x => x.Substring(x.IndexOf(" – ") + 3)));
            Assert.Equal("AFS 2023:11 – " + TypeName(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A2), summary.Last());

            Directory.CreateDirectory(dir);
            var answers = new AnswerCollection(new[] { new Answer("qid_pathForNewFile", Path.Combine(dir, "machine.seldavio"), false) }, true);
            // Finish saves the new document at the given path and returns its content, which is
            // disposed at the end.
            using var content = wizard.Finish(answers).GetOrThrow();
            var document = content.Document;
            Assert.Equal(EU2023SchemaProvider.ID, document.RiskItemsSchema.ProviderId);
            Assert.Equal(MachineryDirectiveType.NewMachinery, document.MachineryDirectiveOption);
            Assert.Equal(UseOfWorkEquipmentLegalFrameworkType.AFS2023, document.UseOfWorkEquipmentLegalFramework);
            // Ordinal order puts digits before capital letters, so the numbered types come first
            // and AFS_2023_11_A2 last.
            Assert.Equal(new[] { "1", "3", "4", "AFS_2023_11_A2" }, SelectedRiskItemTypeHandler.Get(document).GetAll().Select(x => x.ItemId).OrderBy(x => x, StringComparer.Ordinal));
        }

        [Fact]
        public void SignificantModificationGoesOnAsANewMachineAndBackResetsTheAnswers()
        {
            var wizard = Start();
            Next(wizard, () => data.EntryPoint = NewDocumentWizard_EntryPoint.OptionsEnum.Modification);
            Next(wizard, () => data.NewRiskSource = NewDocumentWizard_NewRiskSource.OptionsEnum.Yes);
            Next(wizard, () => data.NewRisk = NewDocumentWizard_NewRisk.OptionsEnum.Yes);
            Next(wizard, () => data.NewRiskSafeguardsSufficient = NewDocumentWizard_NewRiskSafeguardsSufficient.OptionsEnum.No);
            Next(wizard, () => data.NewRiskSimpleProtectiveDevices = NewDocumentWizard_NewRiskSimpleProtectiveDevices.OptionsEnum.No);
            // A Yes at the checkpoint continues as a new machine, so the next pages are the
            // new-machine date and TypeOfMachine.
            Next(wizard, () => data.SignificantModificationCheckpoint = NewDocumentWizard_SignificantModificationCheckpoint.OptionsEnum.Yes);
            Next(wizard, () => data.DateOfCommissioningNewMachine = NewDocumentWizard_DateOfCommissioningNewMachine.OptionsEnum.Between1995And2027);
            Assert.Equal(new[] { "EntryPoint", "NewRiskSource", "NewRisk", "NewRiskSafeguardsSufficient", "NewRiskSimpleProtectiveDevices", "SignificantModificationCheckpoint", "DateOfCommissioningNewMachine", "TypeOfMachine" }, pages);
            // A commissioning date between 1995 and 2027 must give an MD2006 summary.
            Assert.StartsWith(MD2006RiskItemsSchema.DISPLAY_NAME.Translate(null), data.GetSummary().Translate(null));

            while (wizard.AllowPrevious) wizard.Previous();
            // Stepping back through every page ends at the first page, and the entry point answer
            // is back at NotSet.
            Assert.Equal("EntryPoint", pages.Last());
            Assert.Equal(NewDocumentWizard_EntryPoint.OptionsEnum.NotSet, data.EntryPoint);
        }

        [Fact]
        public void MachineInUseBefore1995EndsInTheMinimumRequirementsOfTheChosenFramework()
        {
            var wizard = Start();
            Next(wizard, () => data.EntryPoint = NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine);
            Next(wizard, () => data.DateOfCommissioningExistingMachine = NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Before1995);
            Next(wizard, () => data.MinimumRequirement = NewDocumentWizard_MinimumRequirement.OptionsEnum.EC2009);
            Next(wizard, () => data.EC2009EmployersObligations = true);
            // No Summary-specific answer is needed: the EC2009 choice leads through its additional
            // options straight to Summary.
            Assert.Equal(new[] { "EntryPoint", "DateOfCommissioningExistingMachine", "MinimumRequirement", "UseOfWorkEquipmentEC2009AdditionalOptions", "Summary" }, pages);

            Assert.Equal(new[] { DefaultRiskItemTypes.USE_OF_WE_DIR_1, DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES }.Select(x => "2009/104/EG – " + TypeName(x)),
                data.GetSummary().Translate(null).Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            // Summary is the last page, so Next there throws, and it must be exactly
            // System.Exception.
            Assert.Throws<Exception>(() => wizard.Next());

            while (wizard.AllowPrevious) wizard.Previous();
            // Going back clears the checkbox answer set on the way.
            Assert.False(data.EC2009EmployersObligations);
        }
    }
}
