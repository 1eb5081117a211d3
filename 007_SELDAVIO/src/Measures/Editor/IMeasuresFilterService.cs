/*
 * Groups the measure plan filter settings as read-write properties: text filters, date filters,
 * on/off switches, a measure type filter, an alert flag filter and one integer breakpoint. The two
 * enums below name the comparisons that a text filter and a date filter can use.
 */
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Measures.Editor;

/// <summary>
/// Filtren för åtgärdsplanen och dess utskrift (delas mellan alla MeasureBlockEditorsControls).
/// </summary>
public interface IMeasuresFilterService
{
    StringFilter ZoneFilter { get; set; }
    StringFilter SourceFilter { get; set; }
    StringFilter CauseFilter { get; set; }
    StringFilter ConsequenceFilter { get; set; }
    DateFilter DecidedDateFilter { get; set; }
    DateFilter VerifiedDateFilter { get; set; }
    StringFilter MeasureFilter { get; set; }
    StringFilter ResponsibleForImplementationFilter { get; set; }
    StringFilter ResponsibleForVerificationFilter { get; set; }
    OnOffFilter IsDecidedFilter { get; set; }
    OnOffFilter IsNotDecidedFilter { get; set; }
    OnOffFilter IsVerifiedFilter { get; set; }
    OnOffFilter IsNotVerifiedFilter { get; set; }
    OnOffFilter ShowCommentsFilter { get; set; }
    OnOffFilter ShowMeasuresWithUnspecifiedType { get; set; }
    OnOffFilter HighRiskFigure { get; set; }
    OnOffFilter LowRiskFigure { get; set; }
    int HighRiskFigureBreakpoint { get; set; }
    MeasureTypeFilter MeasureType { get; set; }
    AlertFlagFilter AlertFlagFilter { get; set; }
    StringFilter NotesFilter { get; set; }
}

/// <summary>
/// Has no members; it only marks a type.
/// </summary>
public interface IMeasureFilter
{
}

public enum StringFilterType
{
    Contains,
    Equals
}

/// <summary>
/// Equality, then strict and inclusive bounds on each side.
/// </summary>
public enum DateFilterType
{
    Equals,
    LessThan,
    LessThanOrEqual,
    GreaterThan,
    GreaterThanOrEqual
}
