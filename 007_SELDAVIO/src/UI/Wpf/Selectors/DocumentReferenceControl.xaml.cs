/*
 * Code-behind for a WPF control of labeled document-reference rows. The constructor builds the
 * XAML layout and, outside the designer, sets each label listed in UpdateLanguage to translated
 * text. UpdateLanguage resolves the translator from the service locator on every call, so it can
 * be run again to relabel the control after a language change. SetColors is not called here and
 * must be invoked by the owner; it applies an editor color pair to the grid and the row labels and
 * a semi-header pair to the group headings.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio;

public partial class DocumentReferenceControl
{

    public DocumentReferenceControl()
    {
        InitializeComponent();

        // Skipping translation in the XAML designer keeps the service lookup in UpdateLanguage
        // from running there, so labels show their XAML text.
        if (DesignerProperties.GetIsInDesignMode(this))
            return;

        UpdateLanguage();
    }


    public void UpdateLanguage()
    {
        // Looked up on each call rather than cached, so whichever translator is registered at call
        // time is used. The Swedish source texts, including the trailing ¤, are the keys passed to
        // Translate and must match exactly.
        var t = SeldavioServices.Get<IUITranslator>();
        lbDocument.Text = t.Translate("Dokument¤");
        lbResponsibleTitle.Text = t.Translate("Ansvarig¤");
        lbSignature.Text = t.Translate("Signatur¤");
        lbFilingPlace.Text = t.Translate("Bilaga/arkivplats/kommentar¤");
        lbDesignation.Text = t.Translate("Beteckning/nr¤");
        lbToCustomer.Text = t.Translate("Till kund¤");
        lbDrawings.Text = t.Translate("Ritningar¤");
        lbCompleteDrawing.Text = t.Translate("Helhetsritning¤");
        lbCircuitDiagramElectrical.Text = t.Translate("Kretsschema el.¤");
        lbCircuitDiagramPneumatic.Text = t.Translate("Kretsschema pneumatik¤");
        lbCircuitDiagramHydraulic.Text = t.Translate("Kretsschema hydraulik¤");
        lbOtherDrawings.Text = t.Translate("Övriga ritningar¤");
        // Group headings such as this one are translated together with the rows, but SetColors
        // colors them with the semi-header pair.
        lbReports.Text = t.Translate("Rapporter¤");
        lbTechnicalTestOrCalculation.Text = t.Translate("Teknisk provn./beräkning¤");
        lbThirdPartyReport.Text = t.Translate("Rapport tredje part¤");
        lbOther.Text = t.Translate("Övrigt¤");
        lbStandards.Text = t.Translate("Standarder¤");
        lbDirectionsForUse.Text = t.Translate("Anvisningar¤");
        lbNoiseTest.Text = t.Translate("Bullerprovning/protokoll¤");
        lbProductSheet.Text = t.Translate("Produktblad¤");
        lbQualitySystem.Text = t.Translate("Kvalitetssäkring (vid serietillverkning)¤");
        lbManufacturingSpecifications.Text = t.Translate("Tillverkningsspec.¤");
        lbBillOfMaterial.Text = t.Translate("Stycklistor¤");
        lbProcessInstructions.Text = t.Translate("Processinstruktioner¤");
        lbProcessReports.Text = t.Translate("Processrapporter¤");
        lbMountingInstructions.Text = t.Translate("Monteringsanvisningar¤");
        lbTestingInstructions.Text = t.Translate("Provningsinstruktioner¤");
        lbTestReports.Text = t.Translate("Provningsrapporter¤");
        lbControllingInstructions.Text = t.Translate("Kontrollinstruktioner¤");
        lbOtherDirectives.Text = t.Translate("Andra direktiv¤");
        lbEMCConstrBasicMaterial.Text = t.Translate("EMC konstr. underlag¤");
        lbLVDConstrBasicMaterial.Text = t.Translate("LVD konstr. underlag¤");
        lbPEDConstrBasicMaterial.Text = t.Translate("PED konstr. underlag¤");
        lbATEXConstrBasicMaterial.Text = t.Translate("ATEX konstr. underlag¤");
        lbSupplementalDirectives.Text = t.Translate("Övriga direktiv¤");
        lbProtocol.Text = t.Translate("Protokoll¤");
        lbRiskAssessment.Text = t.Translate("Riskbedömning¤");
        lbControlReports.Text = t.Translate("Kontrollrapporter¤");
        // Distinct from lbResponsibleTitle above; tbResponsibleHeader is not assigned here, so its
        // text comes from XAML.
        lbResponsible.Text = t.Translate("CE-ansvarig (Intyg)¤");
    }


    /// <summary>
    /// Headers and row labels are kept in separate arrays so each group gets its own color pair.
    /// </summary>
    internal void SetColors(ColorPair editor, ColorPair semiHeader)
    {
        documentGrid.Background = editor.Background.ToBrush();
        // Labels in neither array, such as lbDocument, lbSignature, lbDesignation and
        // lbToCustomer, keep their XAML colors and only show the grid background behind them.
        TextBlock[] headers = [lbDrawings, lbReports, lbOther, lbQualitySystem, lbOtherDirectives, lbProtocol, tbResponsibleHeader];
        var textBlocks = new[]
        {
            lbCompleteDrawing, lbCircuitDiagramElectrical, lbCircuitDiagramPneumatic, lbCircuitDiagramHydraulic, lbOtherDrawings, lbTechnicalTestOrCalculation,
            lbThirdPartyReport, lbStandards, lbDirectionsForUse, lbNoiseTest, lbProductSheet, lbManufacturingSpecifications, lbBillOfMaterial,
            lbProcessInstructions, lbProcessReports, lbMountingInstructions, lbTestingInstructions, lbTestReports, lbControllingInstructions, lbEMCConstrBasicMaterial,
            lbLVDConstrBasicMaterial, lbPEDConstrBasicMaterial, lbATEXConstrBasicMaterial, lbSupplementalDirectives, lbRiskAssessment,
            lbControlReports, lbResponsible
        };
        // Converted once and shared by every row label, unlike the header loop below, which
        // converts anew for each header.
        var foreground = editor.Foreground.ToBrush();
        var background = editor.Background.ToBrush();
        foreach (var tb in textBlocks)
        {
            tb.Foreground = foreground;
            tb.Background = background;
        }
        foreach (var header in headers)
        {
            header.Background = semiHeader.Background.ToBrush();
            header.Foreground = semiHeader.Foreground.ToBrush();
        }
    }
}
