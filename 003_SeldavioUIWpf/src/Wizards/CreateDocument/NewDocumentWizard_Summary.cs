/*
 * Builds the closing summary page, shown on the new-machine path or for an unchanged-machine
 * entry. Its summary text is produced by NewDocumentWizardData.GetSummary from the answers
 * gathered on the earlier pages.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_Summary : WizzardSummaryPageProviderBase<NewDocumentWizardData>
{
    public NewDocumentWizard_Summary() : base(1800)
    {
    }

    public override bool IsVisible(NewDocumentWizardData data) => data.ProceedAsNewMachine() || data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine;

    /// <summary>
    /// Fills every out parameter the base page needs. Title, description and icon are fixed, and
    /// only the summary varies with the data.
    /// </summary>
    protected override void GetSummary(NewDocumentWizardData data, out TString title, out TString description, out TString summary, out IIcon icon, out NextWizardStep nextStep)
    {
        title = "Sammanfattning¤".ToTranslatable();
        description = "Du har nu gått igenom samtliga steg i guiden. Guidens syfte är att vägleda till rätt underlag av dokumentation för gällande fall, och resultatet bör betraktas som ett förslag på innehåll, baserat på dina vägval i guiden. Vid osäkerhet kring utfallets riktighet, konsultera med kollegor eller en expert. Nedan följer en sammanfattning av alternativ som valts och den föreslagna dokumentationen.\nVälj Slutför om du vill gå vidare och skapa dokument enligt förslaget.¤".ToTranslatable();
        summary = data.GetSummary();
        icon = IconResources.GetIcon(IconEnum.Verified);
        // Finish makes this the last step, matching the description's instruction to choose Finish
        // to create the documents.
        nextStep = NextWizardStep.Finish;
    }
}
