/*
 * Derives decisions from the stored wizard answers as side-effect-free predicates over
 * NewDocumentWizardData. UseOfWorkEquipmentAvailable builds on ProceedAsNewMachine.
 */
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.Wizard;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

public static class NewDocumentWizardDataExtensions
{
    /// <summary>
    /// True only for a modification where a new risk source exists, the new risk is confirmed, and
    /// both safeguards and simple protective devices were answered No; a NotSet answer anywhere in
    /// the chain makes it false.
    /// </summary>
    public static
        bool
    NewRiskThatMustBeHandled(this NewDocumentWizardData data) =>
        data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification &&
        data.NewRiskSource == NewDocumentWizard_NewRiskSource.OptionsEnum.Yes &&
        data.NewRisk == NewDocumentWizard_NewRisk.OptionsEnum.Yes &&
        data.NewRiskSafeguardsSufficient == NewDocumentWizard_NewRiskSafeguardsSufficient.OptionsEnum.No &&
        data.NewRiskSimpleProtectiveDevices == NewDocumentWizard_NewRiskSimpleProtectiveDevices.OptionsEnum.No;
    /// <summary>
    /// The middle clause holds when NewRiskSource has any value other than its enum's default
    /// (zero) value, or when NewRisk is Yes.
    /// </summary>
    public static
        bool
    ExistingRiskThatMustBeHandled(this NewDocumentWizardData data) =>
        data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification &&
        data.ExistingRiskIncreased == NewDocumentWizard_ExistingRiskIncreased.OptionsEnum.Yes &&
        (
            data.NewRiskSource != default ||
            data.NewRisk == NewDocumentWizard_NewRisk.OptionsEnum.Yes
        ) &&
        data.ExistingRiskMeasuresSufficient == NewDocumentWizard_ExistingRiskMeasuresSufficient.OptionsEnum.No &&
        data.ExistingRiskReducedWithSimpleProtectiveDevices == NewDocumentWizard_ExistingRiskReducedWithSimpleProtectiveDevices.OptionsEnum.No;
    /// <summary>
    /// A modification counts as a new machine only when the significant-modification checkpoint is
    /// Yes.
    /// </summary>
    public static
        bool
    ProceedAsNewMachine(this NewDocumentWizardData data) =>
        data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.NewMachine ||
        (
            data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification &&
            data.SignificantModificationCheckpoint == NewDocumentWizard_SignificantModificationCheckpoint.OptionsEnum.Yes
        );

    /// <summary>
    /// An unchanged machine qualifies only for the two listed commissioning answers; for example,
    /// UnchangedMachine with Between1995And2027 gives true, while any other date answer gives false
    /// unless ProceedAsNewMachine holds.
    /// </summary>
    public static
        bool
    UseOfWorkEquipmentAvailable(this NewDocumentWizardData data) =>
        data.ProceedAsNewMachine() ||
        (
            data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine &&
            data.DateOfCommissioningExistingMachine is
            NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Between1995And2027
        ) ||
        (
            data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine &&
            data.DateOfCommissioningExistingMachine is
            NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.LaterThan2027
        );
}
