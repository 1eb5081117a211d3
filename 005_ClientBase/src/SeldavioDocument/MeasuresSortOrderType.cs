namespace Seldavio.Document.Model.SeldavioDocument;

/// <summary>
/// SortOrder for <seealso cref="IMeasure"/>
/// </summary>
public enum MeasuresSortOrderType
{
	/// <summary>
	/// Values are implicit, counting from 0 in declaration order. Reordering the members changes
	/// their numeric values.
	/// </summary>
	ByRiskItemNumber,
	ByMeasureType,
	ByRiskSource,
	ByResponsible,
	BySignature,
	ByRiskFigureBefore,
	ByDecidedDate
}
