/*
 * Holds one set of measure filter settings. These are text filters for zone, source, cause,
 * consequence, measure, responsibility and notes; date filters for decided and verified dates;
 * on/off switches; a measure type and alert flag filter; and a risk breakpoint. Every filter
 * starts inactive, and the text and date filters start with an empty condition.
 */
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Measures.Editor;

/// <summary>
/// This is globally shared between multiple MeasureBlockEditorsControls
/// </summary>
[Seldavio.Toolbox.IOC.AutoRegister]
public sealed class MeasuresFilterService  : IMeasuresFilterService

{
    // Text filters:
    public StringFilter ZoneFilter { get; set; } = new(StringFilterType.Contains, "", false);
    /// <summary>
    /// StringFilter is a positional record with no setters, so changing one of its values means
    /// assigning a new instance here, for example with a with-expression.
    /// </summary>
    public StringFilter SourceFilter { get; set; } = new(StringFilterType.Contains, "", false);
    public StringFilter CauseFilter { get; set; } = new(StringFilterType.Contains, "", false);
    public StringFilter ConsequenceFilter { get; set; } = new(StringFilterType.Contains, "", false);
    /// <summary>
    /// Date conditions are stored as strings, compared greater-than-or-equal by default.
    /// </summary>
    public DateFilter DecidedDateFilter { get; set; } = new(DateFilterType.GreaterThanOrEqual, "", false);
    public DateFilter VerifiedDateFilter { get; set; } = new(DateFilterType.GreaterThanOrEqual, "", false);
    public StringFilter MeasureFilter { get; set; } = new(StringFilterType.Contains, "", false);
    public StringFilter ResponsibleForImplementationFilter { get; set; } = new(StringFilterType.Contains, "", false);
    public StringFilter ResponsibleForVerificationFilter { get; set; } = new(StringFilterType.Contains, "", false);

    // Checkboxes filters:
    public OnOffFilter IsDecidedFilter { get; set; } = new(false);
    /// <summary>
    /// Decided and not-decided are independent switches, so both can be on at the same time.
    /// </summary>
    public OnOffFilter IsNotDecidedFilter { get; set; } = new(false);
    public OnOffFilter IsVerifiedFilter { get; set; } = new(false);
    public OnOffFilter IsNotVerifiedFilter { get; set; } = new(false);
    public OnOffFilter ShowCommentsFilter { get; set; } = new(false);
    public OnOffFilter ShowMeasuresWithUnspecifiedType { get; set; } = new(false);

    // Realizability
    public OnOffFilter HighRiskFigure { get; set; } = new(false);
    public OnOffFilter LowRiskFigure { get; set; } = new(false);
    public int HighRiskFigureBreakpoint { get; set; } = 3; // This parameter should be set from ServiceProvider. (For the lack of a better way).

    /// <summary>
    /// The enum is fully qualified because this property's own name, MeasureType, would otherwise
    /// hide the type.
    /// </summary>
    public MeasureTypeFilter MeasureType { get; set; } = new(Seldavio.Document.Model.SeldavioDocument.MeasureType.Unspecified, false);
    public AlertFlagFilter AlertFlagFilter { get; set; } = new(AlertFlagEnum.None, false);

    public StringFilter NotesFilter { get; set; } = new(StringFilterType.Contains, "", false);
}
