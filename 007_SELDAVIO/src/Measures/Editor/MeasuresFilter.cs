/*
 * Defines the criteria for filtering measures: small immutable records that each carry an IsActive
 * switch, and MeasuresFilter, which bundles one instance per criterion. Every property of
 * MeasuresFilter is init-only and defaults to an inactive filter with an empty or neutral
 * condition, so a new MeasuresFilter starts with all criteria switched off. Changing a criterion
 * after construction means building a new MeasuresFilter with an object initializer, since the
 * class is not a record.
 */
using System;

namespace Seldavio.Measures.Editor;

/// <summary>
/// Condition is kept as raw text; nothing here parses or checks it as a date.
/// </summary>
public record DateFilter(DateFilterType Type, string Condition, bool IsActive) : IMeasureFilter;

public record OnOffFilter(bool IsActive) : IMeasureFilter;

/// <summary>
/// Unlike DateFilter, the condition here is already numeric.
/// </summary>
public record RiskFigureFilter(RiskFigureType Type, int Condition, bool IsActive) : IMeasureFilter;

public record MeasureTypeFilter(Document.Model.SeldavioDocument.MeasureType Type, bool IsActive) : IMeasureFilter;

public record AlertFlagFilter
	(Document.Model.SeldavioDocument.AlertFlagEnum AlertFlag, bool IsActive) : IMeasureFilter;

/// <summary>
/// Sealed class holding one filter per measure column plus on/off switches.
/// </summary>
public sealed class MeasuresFilter
{
	public StringFilter ZoneFilter { get; init; } = new StringFilter(StringFilterType.Contains, "", false);

	public StringFilter SourceFilter { get; init; } = new StringFilter(StringFilterType.Contains, "", false);

	public StringFilter CauseFilter { get; init; } = new StringFilter(StringFilterType.Contains, "", false);

	public StringFilter ConsequenceFilter { get; init; } = new StringFilter(StringFilterType.Contains, "", false);

	public DateFilter DecidedDateFilter { get; init; } = new DateFilter(DateFilterType.GreaterThanOrEqual, "", false);

	public DateFilter VerifiedDateFilter { get; init; } = new DateFilter(DateFilterType.GreaterThanOrEqual, "", false);

	public StringFilter MeasureFilter { get; init; } = new StringFilter(StringFilterType.Contains, "", false);

	public StringFilter ResponsibleForImplementationFilter { get; init; } = new StringFilter(StringFilterType.Contains, "", false);

	public StringFilter ResponsibleForVerificationFilter { get; init; } = new StringFilter(StringFilterType.Contains, "", false);

	public OnOffFilter IsDecidedFilter { get; init; } = new OnOffFilter(false);

	public OnOffFilter IsNotDecidedFilter { get; init; } = new OnOffFilter(false);

	public OnOffFilter IsVerifiedFilter { get; init; } = new OnOffFilter(false);

	public OnOffFilter IsNotVerifiedFilter { get; init; } = new OnOffFilter(false);

	public OnOffFilter ShowCommentsFilter { get; init; } = new OnOffFilter(false);

	public OnOffFilter ShowMeasuresWithUnspecifiedType { get; init; } = new OnOffFilter(false);

	public OnOffFilter HighRiskFigure { get; init; } = new OnOffFilter(false);

	public OnOffFilter LowRiskFigure { get; init; } = new OnOffFilter(false);

	/// <summary>
	/// Defaults to Unspecified and inactive.
	/// </summary>
	public MeasureTypeFilter MeasureType { get; init; } = new MeasureTypeFilter(Document.Model.SeldavioDocument.MeasureType.Unspecified, false);

	/// <summary>
	/// default is the enum's zero value, whichever member that is.
	/// </summary>
	public AlertFlagFilter AlertFlagFilter { get; init; } = new AlertFlagFilter(default, false);

	public StringFilter NotesFilter { get; init; } = new StringFilter(StringFilterType.Contains, "", false);

	/// <summary>
	/// A public mutable field rather than an init-only property, so it can be reassigned after
	/// construction; it starts at 3.
	/// </summary>
	public int HighRiskFigureBreakpoint = 3;
}
