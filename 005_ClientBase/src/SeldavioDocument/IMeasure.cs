/*
 * Describes one measure against a hazard: its index, text, type, decision flag, responsible
 * people, dates and images. Most members carry an ExportProperty number between 50 and 58.
 */
using System.ComponentModel;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument;

/// <summary>
/// Measure taken against potential hazard
/// </summary>
public interface IMeasure:
	INotifyPropertyChanged
{
	[PropertyName("Åtgärds-ID"), PropertyDescription("åtgärdens index")]
	int Index { get; set; }

	[ExportProperty(50)]
	[PropertyName("Åtgärdsförslag")]
	string? MeasureText { get; set; }

	/// <summary>
	/// MeasureText and OriginalMeasure share one display label. Only their export numbers, 50 and
	/// 51, tell them apart.
	/// </summary>
	[ExportProperty(51)]
	[PropertyName("Åtgärdsförslag")]
	string? OriginalMeasure { get; set; }

	[ExportProperty(52, 15)]
	[PropertyName("Typ")]
	MeasureType Type { get; set; }

	[ExportProperty(53, 10)]
	[PropertyName("Beslutad"), PropertyDescription("field-name - whether to move forward with this measure or not")]
	bool IsDecided { get; set; }

	[ExportProperty(54)]
	[PropertyName("Anteckningar")]
	string? Notes { get; set; }

	[ExportProperty(55, 15)]
	[PropertyName("Ansvarig för implementation")]
	string? Responsible { get; set; }

	[ExportProperty(57, 15)]
	[PropertyName("Ansvarig för verifiering")]
	string? Signature { get; set; }
	
	/// <summary>
	/// DecidedDate has export number 56 but is declared after Signature (57). Both dates are free
	/// strings.
	/// </summary>
	[ExportProperty(56)]
	[PropertyName("Implementeras den")]
	string? DecidedDate { get; set; }
	
	[ExportProperty(58)]
	[PropertyName("Verifierad den")]
	string? InspectionDate { get; set; }

	/// <summary>
	/// Images has no export attribute and no setter.
	/// </summary>
	[PropertyName("Bilder")]
	IObservableCollection<IImageView> Images { get; }
}
