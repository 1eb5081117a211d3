using System.ComponentModel;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Identified risk that needs safety measures
	/// </summary>
	public interface IRiskSource :
		INotifyPropertyChanged
	{
		/// <summary>
		/// Consequences, severity, or damage caused by the identified risk
		/// </summary>
		[ExportProperty(13)]
		[PropertyName("Skada")]
		string? Consequence { get; set; }

		/// <summary>
		/// Risk assessment if no measure is taken (Risktal före åtgärd)
		/// </summary>
		[ExportProperty(1000, 10)]
		[PropertyName("Risktal före")]
		IRiskAssessment BeforeAssessment { get; }

		/// <summary>
		/// Risk assessment in case measures have been taken to minimize risk (Risktal efter åtgärd)
		/// </summary>
		[ExportProperty(1001, 10)]
		[PropertyName("Risktal efter")]
		IRiskAssessment AfterAssessment { get; }

		/// <summary>
		/// Measures taken to decrease initial risk
		/// </summary>
		[PropertyName("Åtgärdsförslag")]
		IObservableCollection<IMeasure> Measures { get; }

		/// <summary>
		/// Source or underlying cause of the risk
		/// </summary>
		[ExportProperty(11)]
		[PropertyName("Riskkälla")]
		string? Source { get; set; }

		/// <summary>
		/// Index of risk source in the context of the risk in which the risk is identified
		/// </summary>
		[PropertyName("Risk-ID"), PropertyDescription("riskkällans index")]
		int Index { get; set; }

		/// <summary>
		/// Zone where risk has been identified, such as "maintenance workplace", "column 2C"
		/// </summary>
		[ExportProperty(10)]
		[PropertyName("Område"), PropertyDescription("plats där risk har identifierats")]
		string? Zone { get; set; }

		/// <summary>
		/// Causing event, e.g. "selected the retighten command", "trapped between conveyor and robot"
		/// </summary>
		[ExportProperty(12)]
		[PropertyName("Orsak")]
		string? Cause { get; set; }

		/// <summary>
		/// Image collection
		/// </summary>
		[PropertyName("Bilder")]
		IObservableCollection<IImageView> Images { get; }

		/// <summary>
		/// The red/orange/green markers for the risk source
		/// </summary>
		[PropertyName("Färgmarkering för riskkälla"), PropertyDescription("the red/orange/green markers for the risk source")]
		AlertFlagEnum AlertFlagMask { get; set; }
	}
}
