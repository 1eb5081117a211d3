/*
 * Declares the shape of a document: its risk item schema and collections, the directive and
 * work-equipment choices, text fields for identification, the manufacturer and the declarations,
 * flags for which outputs to generate and which life phases apply, and observable collections of
 * requirements, signatures and images. Further contracts ask which risk item types a schema shows
 * for some editor content. Others describe what a wizard documents, including notes per page that
 * pair text and images with risk assessments made before and after.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Ett Seldavio-dokument. <see cref="Seldavio.Toolbox.RuntimeCompiling.TypeFactory"/> genererar objektet från detta gränssnitt.
    /// </summary>
    public interface ISeldavioDocument : INotifyPropertyChanged
    {
        /// <summary>
        /// The schema can be set, while the risk item collections below can only be read through
        /// this interface.
        /// </summary>
        IRiskItemsSchemaId RiskItemsSchema { get; set; }
        IReadOnlyList<IRiskItemCollection> RiskItemCollections { get; }
        /// <summary>
        /// The selected type ids are held in one string in JSON form, so they have to be parsed
        /// before use.
        /// </summary>
        string SelectedRiskItemTypeIdsJson { get; set; }
        /// <summary>
        /// The issue text and the flag for showing it are separate properties, so clearing the flag
        /// keeps the stored text.
        /// </summary>
        string MigrationErrorIssueI365Json { get; set; }
        bool ShowMigrationErrorIssueI365 { get; set; }

        bool MachineryDirective { get; set; }
        MachineryDirectiveType MachineryDirectiveOption { get; set; }
        bool UseOfWorkEquipment { get; set; }
        UseOfWorkEquipmentLegalFrameworkType UseOfWorkEquipmentLegalFramework { get; set; }
        UseOfWorkEquipmentType UseOfWorkEquipmentType { get; set; }

        /// <summary>
        /// The observable collections have getters only, so callers change what a collection holds
        /// but never replace the collection.
        /// </summary>
        IObservableCollection<IPartRequirement> PartRequirements { get; }
        IObservableCollection<ISignatureInfo> Signatures { get; }
        IObservableCollection<IImageView> LayoutImages { get; }
        IObservableCollection<IImageView> LogoImages { get; }
        /// <summary>
        /// A single logo image sits beside the LogoImages collection, and both can only be read
        /// here.
        /// </summary>
        IImageView LogoImage { get; }
        IDocumentReference DocumentReference { get; }
        IControlReport ControlReport { get; }
        ILiftingEquipmentTestReport LiftingEquipmentTestReport { get; }

        /// <summary>
        /// Identification fields are plain strings, including Date, so this interface enforces no
        /// date format.
        /// </summary>
        string MachineType { get; set; }
        string MachineNo { get; set; }
        string Delimitations { get; set; }
        string DocumentId { get; set; }
        string Issuer { get; set; }
        string Participants { get; set; }
        string Date { get; set; }
        string Revision { get; set; }
        string History { get; set; }
        string OtherInformation { get; set; }

        string ManufacturerName { get; set; }
        string ManufacturerTitle { get; set; }
        string ManufacturerCompany { get; set; }
        string ManufacturerAddress { get; set; }
        string RepresentativeCompany { get; set; }
        string RepresentativeAddress { get; set; }
        string TechdocResponsibleName { get; set; }
        string TechdocResponsibleAddress { get; set; }
        string VerifiedDirectives { get; set; }
        string VerifiedHarmonizedStandards { get; set; }
        string VerifiedNonharmonizedStandardsAndSpecifications { get; set; }

        /// <summary>
        /// Each output has its own flag, so several outputs can be chosen at once.
        /// </summary>
        bool GenerateDeclaration { get; set; }
        bool GenerateCESign { get; set; }
        bool GenerateControlReport { get; set; }
        bool GenerateLiftingEquipmentTestReport { get; set; }

        /// <summary>
        /// Each life phase has its own bool, so any combination of phases can be set.
        /// </summary>
        bool PhaseManufacturing { get; set; }
        bool PhaseTransportAssemblyInstallation { get; set; }
        bool PhaseCommissioning { get; set; }
        bool PhaseSettingProgrammingTesting { get; set; }
        bool PhaseUseAndOperation { get; set; }
        bool PhaseCleaning { get; set; }
        bool PhaseFaultFinding { get; set; }
        bool PhaseMaintenance { get; set; }
        bool PhaseDecommissioning { get; set; }

        string Declaration2ACertifyingBody { get; set; }
        string Declaration2APlaceDate { get; set; }
        string Declaration2BPlaceDate { get; set; }
        string Declaration2BAppropriateParts { get; set; }
        string CESignManufactureYear { get; set; }
        string CESignColumn1 { get; set; }
        string CESignColumn2 { get; set; }
        bool DisplayOnCESign { get; set; }

        bool SubstantialEU2023Modification { get; set; }
        bool LiftingMachineEU2023 { get; set; }
        string LiftingMachineEu2023Address { get; set; }
        string TypeCertificateIssuedEU2023 { get; set; }
        string ComplianceAccordingToEU2023 { get; set; }
        string PlaceDateEU2023 { get; set; }
        string AdditionalAnnexIII_2023_B { get; set; }
        string DisclaimerManufacturersIntellectualPropertiesAnnexIII_2023_B { get; set; }
    }
}

namespace Seldavio.Document.Model.Schema
{
    public interface IRiskItemsSchemaVisibleSupportProvider
    {
        /// <summary>
        /// Provider and manager share this signature, and the manager is registered as a singleton
        /// service.
        /// </summary>
        IReadOnlyList<RiskItemTypeId> GetVisibleRiskItemTypes(IRiskItemsSchema schema, IEditorContent editorContent);
    }

    [SingletonService]
    public interface IRiskItemsSchemaVisibleSupportManager
    {
        IReadOnlyList<RiskItemTypeId> GetVisibleRiskItemTypes(IRiskItemsSchema schema, IEditorContent editorContent);
    }
}

namespace Seldavio.Document.Model.Wizard
{
    using System.Reflection;
    using Seldavio.Document.Model.SeldavioDocument;

    public interface IPageNote : INotifyPropertyChanged
    {
        /// <summary>
        /// Ties the note to one property by reflection, like MappedProperty of a wizard page state.
        /// </summary>
        PropertyInfo MappedProperty { get; }

        Seldavio.Data.Contract.IImmutableDataManager ImmutableDataManager { get; }

        /// <summary>
        /// Unlike the document's collections, Images has a setter, so the whole collection can be
        /// replaced.
        /// </summary>
        IObservableCollection<IImageView> Images { get; set; }

        string NoteText { get; set; }

        /// <summary>
        /// The assessments before and after are both settable and kept apart.
        /// </summary>
        IRiskAssessment AssessmentBefore { get; set; }

        IRiskAssessment AssessmentAfter { get; set; }
    }

    public interface IWizardDocumentation
    {
        /// <summary>
        /// Question and its description are TString, while the other fields are plain strings.
        /// </summary>
        TString Question { get; set; }
        TString QuestionDescription { get; set; }
        string Name { get; set; }
        string SerialNo { get; set; }
        string ManufacturedYear { get; set; }
        string Participants { get; set; }
        string DocumentationDate { get; set; }
        string GeneralDescription { get; set; }
        string RebuildDescription { get; set; }
        /// <summary>
        /// PageNotes has a getter only, so notes are added to the dictionary under a string key and
        /// the dictionary is never assigned as a whole.
        /// </summary>
        IDictionary<string, IPageNote> PageNotes { get; }
    }
}
