/*
 * Declares the document references that make up a document part list, each a getter-only
 * IDocumentInfo. Almost every member carries the same three attributes: a group label with a group
 * number, a display label with its own number, and PrintProperty. Members of one group repeat the
 * same label and number pair, so a new member must copy both exactly to join an existing group.
 */
using Seldavio.Services.Meta.Attributes;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Document part list
	/// </summary>
	public interface IDocumentReference
	{
		/// <summary>
		/// The declared order does not follow the numbers. Group numbers run 0, 10, 20, 30, 40, 60
		/// and 70, but Protokoll (60) is declared before Övriga direktiv (40).
		/// </summary>
		[PropertyGrouping("Ritningar", 0)]
		[PropertyName("Helhetsritning", 10)]
		[PrintProperty]
		IDocumentInfo CompleteDrawing { get; }

		[PropertyGrouping("Ritningar", 0)]
		[PropertyName("Kretsschema el.", 20)]
		[PrintProperty]
		IDocumentInfo CircuitDiagramElectrical { get; }

		[PropertyGrouping("Ritningar", 0)]
		[PropertyName("Kretsschema pneumatik", 30)]
		[PrintProperty]
		IDocumentInfo CircuitDiagramPneumatic { get; }

		[PropertyGrouping("Ritningar", 0)]
		[PropertyName("Kretsschema hydraulik", 40)]
		[PrintProperty]
		IDocumentInfo CircuitDiagramHydraulic { get; }

		[PropertyGrouping("Ritningar", 0)]
		[PropertyName("Övriga ritningar", 50)]
		[PrintProperty]
		IDocumentInfo OtherDrawings { get; }

		/// <summary>
		/// ThirdPartyReport has label number 70 and is declared before TechnicalTestOrCalculation
		/// with 60. Code that needs an order has to read the numbers.
		/// </summary>
		[PropertyGrouping("Rapporter", 10)]
		[PropertyName("Rapport tredje part", 70)]
		[PrintProperty]
		IDocumentInfo ThirdPartyReport { get; }

		[PropertyGrouping("Rapporter", 10)]
		[PropertyName("Teknisk provn./beräkning", 60)]
		[PrintProperty]
		IDocumentInfo TechnicalTestOrCalculation { get; }

		[PropertyGrouping("Övrigt", 20)]
		[PropertyName("Anvisningar", 90)]
		[PrintProperty]
		IDocumentInfo DirectionsForUse { get; }

		[PropertyGrouping("Övrigt", 20)]
		[PropertyName("Produktblad", 110)]
		[PrintProperty]
		IDocumentInfo ProductSheet { get; }

		[PropertyGrouping("Övrigt", 20)]
		[PropertyName("Bullerprovning/protokoll", 100)]
		[PrintProperty]
		IDocumentInfo NoiseTest { get; }

		[PropertyGrouping("Övrigt", 20)]
		[PropertyName("Standarder", 80)]
		[PrintProperty]
		IDocumentInfo Standards { get; }

		[PropertyGrouping("Kvalitetssäkring (vid serietillverkning)", 30)]
		[PropertyName("Stycklistor", 130)]
		[PrintProperty]
		IDocumentInfo BillOfMaterial { get; }

		[PropertyGrouping("Kvalitetssäkring (vid serietillverkning)", 30)]
		[PropertyName("Tillverkningsspec.", 120)]
		[PrintProperty]
		IDocumentInfo ManufacturingSpecifications { get; }

		/// <summary>
		/// ProcessInstructions has a group and a label but no PrintProperty. It is the only grouped
		/// member without it.
		/// </summary>
		[PropertyGrouping("Kvalitetssäkring (vid serietillverkning)", 30)]
		[PropertyName("Processinstruktioner", 140)]
		IDocumentInfo ProcessInstructions { get; }

		/// <summary>
		/// The number 145 fits between 140 and 150, so a new member of this group can take an
		/// unused value.
		/// </summary>
		[PropertyGrouping("Kvalitetssäkring (vid serietillverkning)", 30)]
		[PropertyName("Processrapporter", 145)]
		[PrintProperty]
		IDocumentInfo ProcessReports { get; }

		[PropertyGrouping("Kvalitetssäkring (vid serietillverkning)", 30)]
		[PropertyName("Monteringsanvisningar", 150)]
		[PrintProperty]
		IDocumentInfo MountingInstructions { get; }

		[PropertyGrouping("Kvalitetssäkring (vid serietillverkning)", 30)]
		[PropertyName("Kontrollinstruktioner", 200)]
		[PrintProperty]
		IDocumentInfo ControllingInstructions { get; }

		[PropertyGrouping("Kvalitetssäkring (vid serietillverkning)", 30)]
		[PropertyName("Provningsinstruktioner", 170)]
		[PrintProperty]
		IDocumentInfo TestingInstructions { get; }

		[PropertyGrouping("Kvalitetssäkring (vid serietillverkning)", 30)]
		[PropertyName("Provningsrapporter", 180)]
		[PrintProperty]
		IDocumentInfo TestReports { get; }

		/// <summary>
		/// RiskAnalysis carries no grouping, label or print attribute, unlike every other member
		/// here.
		/// </summary>
		IDocumentInfo RiskAnalysis { get; }

		[PropertyGrouping("Protokoll", 60)]
		[PropertyName("Riskbedömning", 290)]
		[PrintProperty]
		IDocumentInfo RiskAssessment { get; }

		[PropertyGrouping("Protokoll", 60)]
		[PropertyName("Kontrollrapporter", 300)]
		[PrintProperty]
		IDocumentInfo ControlReports { get; }

		/// <summary>
		/// This group's label numbers are 220 to 270 and are declared out of order: 230, 240, 220,
		/// 250, 270.
		/// </summary>
		[PropertyGrouping("Övriga direktiv", 40)]
		[PropertyName("LVD konstr. underlag", 230)]
		[PrintProperty]
		IDocumentInfo LVDConstrBasicMaterial { get; }

		[PropertyGrouping("Övriga direktiv", 40)]
		[PropertyName("PED konstr. underlag", 240)]
		[PrintProperty]
		IDocumentInfo PEDConstrBasicMaterial { get; }

		[PropertyGrouping("Övriga direktiv", 40)]
		[PropertyName("EMC konstr. underlag", 220)]
		[PrintProperty]
		IDocumentInfo EMCConstrBasicMaterial { get; }

		[PropertyGrouping("Övriga direktiv", 40)]
		[PropertyName("ATEX konstr. underlag", 250)]
		[PrintProperty]
		IDocumentInfo ATEXConstrBasicMaterial { get; }

		/// <summary>
		/// The display label here is the same text as its group label.
		/// </summary>
		[PropertyGrouping("Övriga direktiv", 40)]
		[PropertyName("Övriga direktiv", 270)]
		[PrintProperty]
		IDocumentInfo Extra { get; }

		/// <summary>
		/// Responsible is the only member of the last group, number 70, with label number 330.
		/// </summary>
		[PropertyGrouping("Ansvarig", 70)]
		[PropertyName("CE-ansvarig (Intyg)", 330)]
		[PrintProperty]
		IDocumentInfo Responsible { get; }
	}
}
