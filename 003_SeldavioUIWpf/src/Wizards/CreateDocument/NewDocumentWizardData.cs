/*
 * Holds the answers of the create-document wizard and turns them into a new document. GetDocument
 * and GetSummary both start from GetDocumentSetup, whose result bundles the schema to create with,
 * risk item types to add, actions to apply and summary lines. A failed setup is passed on
 * unchanged. The enum and flag properties are the stored answers, and Reset returns each of them
 * to NotSet or false. Setting TypeOfMachine can also switch on LiftingEquipment, so the order in
 * which answers are written matters.
 */
using Seldavio.Document.Model;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.Wizard;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf.ReadModel;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

public sealed partial class NewDocumentWizardData :
    IWizardData
{
    /// <summary>
    /// The six machinery risk item types MD1 to MD6 from the default set, in that order.
    /// </summary>
    static readonly RiskItemTypeId[] MD_TYPES =
    [
        DefaultRiskItemTypes.MD1,
        DefaultRiskItemTypes.MD2,
        DefaultRiskItemTypes.MD3,
        DefaultRiskItemTypes.MD4,
        DefaultRiskItemTypes.MD5,
        DefaultRiskItemTypes.MD6
    ];
    /// <summary>
    /// Built once at type initialisation: Range(1, 6) yields 1 to 6, so the EU2023 schema provider
    /// is asked for the ids of "1" through "6", giving six entries in that order.
    /// </summary>
    static readonly RiskItemTypeId[] MF_TYPES =
        Enumerable.Range(1, 6)
            .Select(x => EU2023SchemaProvider.GetRiskItemTypeId(x.ToString()))
            .ToArray();
    /// <summary>
    /// Creates the document in GetDocument.
    /// </summary>
    IDocumentService DocumentService;
    IRiskItemsSchemaManager RiskItemsSchemaManager;
    IRiskItemTypeManager RiskItemTypeManager;
    /// <summary>
    /// Backing field for TypeOfMachine, needed because its setter has a side effect.
    /// </summary>
    NewDocumentWizard_TypeOfMachine.OptionsEnum _TypeOfMachine;

    /// <summary>
    /// Steps run in a fixed order: setup, document creation, adding risk item types, then the
    /// setup's document actions, so the actions see a document whose types are already selected.
    /// The answers go to the document service with null as the third argument.
    /// </summary>
    OperationResult<IEditorContent>
        IWizardData.GetDocument(
            IAnswerCollection answers
        )
    {
        var ds =
            GetDocumentSetup();

        // A failed setup is converted to the IEditorContent result type, so its failure reaches
        // the caller without any document being created.
        if (!ds)
        {
            return ds
                .As<IEditorContent>();
        }

        var doc =
            DocumentService.New(
                ds.Value.RiskItemsSchemaId,
                answers,
                null
            );

        // Creation failure returns here, before any risk item type or action touches the document.
        if (!doc)
        {
            return doc;
        }

        // The selected-types handler for the new document; each id from the setup is added to it
        // in setup order.
        var iSh =
            SelectedRiskItemTypeHandler
                .Get(
                    doc.Value.Document
                );

        foreach (var x in ds.Value.RiskItemTypeIds)
        {
            iSh.Add(x);
        }

        // Each action receives the new document and runs only after the risk item types are added.
        foreach (var x in ds.Value.DocumentActions)
        {
            x(doc.Value.Document);
        }

        return doc;
    }

    /// <summary>
    /// Returns the setup's failure message, or its summary lines joined with the platform newline;
    /// for example, lines A and B give A, a newline, then B.
    /// </summary>
    internal TString GetSummary()
    {
        var ds =
            GetDocumentSetup();

        if (!ds)
        {
            return ds.Message;
        }

        return TString.Join(
            Environment.NewLine,
            ds.Value.Summaries
        );
    }

    /// <summary>
    /// Clears every answer so the wizard can start over; Documentation gets a fresh instance rather
    /// than being cleared in place.
    /// </summary>
    public void Reset()
    {
        Documentation = new WizardDocumentation();
        EntryPoint = NewDocumentWizard_EntryPoint.OptionsEnum.NotSet;
        NewRiskSource = NewDocumentWizard_NewRiskSource.OptionsEnum.NotSet;
        NewRisk = NewDocumentWizard_NewRisk.OptionsEnum.NotSet;
        NewRiskSafeguardsSufficient = NewDocumentWizard_NewRiskSafeguardsSufficient.OptionsEnum.NotSet;
        NewRiskSimpleProtectiveDevices = NewDocumentWizard_NewRiskSimpleProtectiveDevices.OptionsEnum.NotSet;
        ExistingRiskIncreased = NewDocumentWizard_ExistingRiskIncreased.OptionsEnum.NotSet;
        ExistingRiskMeasuresSufficient = NewDocumentWizard_ExistingRiskMeasuresSufficient.OptionsEnum.NotSet;
        ExistingRiskReducedWithSimpleProtectiveDevices = NewDocumentWizard_ExistingRiskReducedWithSimpleProtectiveDevices.OptionsEnum.NotSet;
        SignificantModificationCheckpoint = NewDocumentWizard_SignificantModificationCheckpoint.OptionsEnum.NotSet;
        DateOfCommissioningNewMachine = NewDocumentWizard_DateOfCommissioningNewMachine.OptionsEnum.NotSet;
        DateOfCommissioningExistingMachine = NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.NotSet;
        // NotSet is neither LiftEquipment nor Chain, so this assignment leaves LiftingEquipment
        // alone; it is cleared a few lines below.
        TypeOfMachine = NewDocumentWizard_TypeOfMachine.OptionsEnum.NotSet;
        FoodStuffs = false;
        MachineryMobility = false;
        LiftingEquipment = false;
        UndergroundMachinery = false;
        LiftingOfPersons = false;
        MinimumRequirement = NewDocumentWizard_MinimumRequirement.OptionsEnum.NotSet;
        UseOfWorkEquipment = NewDocumentWizard_UseOfWorkEquipment.OptionsEnum.NotSet;
        AFS2023EmployersObligations = false;
        AFS2023OrganisationalRequirements = false;
        EC2009EmployersObligations = false;
        EC2009UseOfWorkEquipment = false;
    }

    public IWizardDocumentation Documentation { get; set; }
    public NewDocumentWizard_EntryPoint.OptionsEnum EntryPoint { get; set; }
    public NewDocumentWizard_NewRiskSource.OptionsEnum NewRiskSource { get; set; }
    public NewDocumentWizard_NewRisk.OptionsEnum NewRisk { get; set; }
    public NewDocumentWizard_NewRiskSafeguardsSufficient.OptionsEnum NewRiskSafeguardsSufficient { get; set; }
    public NewDocumentWizard_NewRiskSimpleProtectiveDevices.OptionsEnum NewRiskSimpleProtectiveDevices { get; set; }
    public NewDocumentWizard_ExistingRiskIncreased.OptionsEnum ExistingRiskIncreased { get; set; }
    public NewDocumentWizard_ExistingRiskMeasuresSufficient.OptionsEnum ExistingRiskMeasuresSufficient { get; set; }
    public NewDocumentWizard_ExistingRiskReducedWithSimpleProtectiveDevices.OptionsEnum ExistingRiskReducedWithSimpleProtectiveDevices { get; set; }
    public NewDocumentWizard_SignificantModificationCheckpoint.OptionsEnum SignificantModificationCheckpoint { get; set; }
    public NewDocumentWizard_DateOfCommissioningNewMachine.OptionsEnum DateOfCommissioningNewMachine { get; set; }
    public NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum DateOfCommissioningExistingMachine { get; set; }
    /// <summary>
    /// Only turns LiftingEquipment on: choosing LiftEquipment or Chain sets it true, and changing
    /// to another type later leaves it as it was. Setting LiftingEquipment false afterwards still
    /// wins.
    /// </summary>
    public NewDocumentWizard_TypeOfMachine.OptionsEnum TypeOfMachine
    {
        get => _TypeOfMachine;
        set
        {
            _TypeOfMachine = value;

            if (value == NewDocumentWizard_TypeOfMachine.OptionsEnum.LiftEquipment ||
                value == NewDocumentWizard_TypeOfMachine.OptionsEnum.Chain)
            {
                LiftingEquipment = true;
            }
        }
    }
    /// <summary>
    /// The flag answers carry their display name and description through PropertyName and
    /// PropertyDescription attributes.
    /// </summary>
    [PropertyName("Livsmedel, kosmetik/hygien, läkemedel. Handstyrda maskiner. Träbearbetningsmaskiner. Bekämpningsmedel.¤")]
    [PropertyDescription("Maskiner och relaterade produkter för bearbetning och hantering av livsmedel, maskiner och relaterade produkter avsedda för kosmetiska och hygieniska produkter eller läkemedel, bärbara handhållna eller handstyrda maskiner och relaterade produkter, bultpistoler och andra bärbara slagmaskiner och relaterade produkter, maskiner och relaterade produkter för bearbetning av trä och material med liknande fysiska egenskaper samt maskiner och relaterade produkter för applicering av växtskyddsmedel, ska uppfylla ytterligare grundläggande hälso- och säkerhetskrav.¤")]
    public bool FoodStuffs { get; set; }
    [PropertyName("Särskilda risker som uppstår på grund av mobilitet¤")]
    [PropertyDescription("Maskiner eller relaterade produkter som utgör risker på grund av mobilitet ska uppfylla ytterligare grundläggande hälso- och säkerhetskrav.¤")]
    public bool MachineryMobility { get; set; }
    [PropertyName("Risker i samband med lyft¤")]
    [PropertyDescription("Maskiner eller relaterade produkter som kan medföra risker på grund av lyft ska uppfylla ytterligare grundläggande hälso- och säkerhetskrav.¤")]
    public bool LiftingEquipment { get; set; }
    [PropertyName("Maskiner eller relaterade produkter avsedda för arbete under jord¤")]
    [PropertyDescription("Maskiner eller relaterade produkter som är avsedda för arbete under jord ska uppfylla ytterligare grundläggande hälso- och säkerhetskrav. ¤")]
    public bool UndergroundMachinery { get; set; }
    [PropertyName("Särskilda risker beroende på lyft av personer¤")]
    [PropertyDescription("Maskiner eller relaterade produkter som medför särskilda risker beroende på lyft av personer ska uppfylla ytterligare grundläggande hälso- och säkerhetskrav. ¤")]
    public bool LiftingOfPersons { get; set; }
    public NewDocumentWizard_MinimumRequirement.OptionsEnum MinimumRequirement { get; set; }
    public NewDocumentWizard_UseOfWorkEquipment.OptionsEnum UseOfWorkEquipment { get; set; }

    [PropertyName("2 kap. Användning av arbetsutrustning - Arbetsgivarens skyldigheter¤")]
    [PropertyDescription("Dessa bestämmelser gäller användning av arbetsutrustning inklusive maskiner i arbetet. Bestämmelserna i dessa föreskrifter reglerar all verksamhet där arbetstagarna utför arbete för arbetsgivares räkning. Bestämmelserna gäller exempelvis ergonomi, information och instruktioner, underhåll och kontroll.¤")]
    public bool AFS2023EmployersObligations { get; set; }

    [PropertyName("Bilaga 2 - Organisatoriska krav för användning av arbetsutrustning¤")]
    [PropertyDescription("Kraven i bilagan gäller bara när respektive risk finns, när arbetsutrustningen används. Kraven gäller exempelvis hantering av driftstörningar, avaktiverade skyddsanordningar, blixtnedslag, rutiner för underhåll samt förutsättningar att kunna använda arbetsutrustning säkert.¤")]
    public bool AFS2023OrganisationalRequirements { get; set; }

    /// <summary>
    /// The two EC2009 flags have a display name only, with no description attribute.
    /// </summary>
    [PropertyName("Arbetsgivarens skyldigheter¤")]
    public bool EC2009EmployersObligations { get; set; }

    [PropertyName("Användning av arbetsutrustning¤")]
    public bool EC2009UseOfWorkEquipment { get; set; }

    /// <summary>
    /// The schema to create with, the risk item type ids to add, the actions run on the created
    /// document, and the summary lines GetSummary joins.
    /// </summary>
    sealed record DocumentSetup(
        IRiskItemsSchemaId RiskItemsSchemaId,
        IReadOnlyList<RiskItemTypeId> RiskItemTypeIds,
        IReadOnlyList<Action<ISeldavioDocument>> DocumentActions,
        IReadOnlyList<TString> Summaries
    );
}
