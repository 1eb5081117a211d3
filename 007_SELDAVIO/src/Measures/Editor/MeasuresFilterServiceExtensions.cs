/*
 * Decides whether a risk source and a measure pass the filters held by a measures filter service.
 * MatchesHazard checks the risk source's text filters, its alert flag and its before-assessment
 * risk figure. MatchesMeasure checks comment handling, decided and verified state, type, and then
 * the text and date filters. Both rest on the StringFilter and DateFilter overloads, where an
 * inactive filter passes any value.
 */
using System;
using System.Globalization;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Measures.Editor;

/// <summary>
/// Filtrens regler: en riskkälla (område, riskkälla, orsak, skada, färgmarkering, risktal) och en åtgärd (datum, text, ansvariga, beslutad, verifierad, typ, anteckningar).
/// Ett filter som inte är aktivt släpper igenom allt.
/// </summary>
public static class MeasuresFilterServiceExtensions
{
    /// <summary>
    /// True only when none of these filters is active; only then does MatchesMeasure let
    /// comment-type measures through.
    /// </summary>
    public static bool AreAllNonCommentFiltersInActive(this IMeasuresFilterService f)
        => !(f.ZoneFilter.IsActive || f.SourceFilter.IsActive || f.CauseFilter.IsActive || f.ConsequenceFilter.IsActive
             || f.DecidedDateFilter.IsActive || f.VerifiedDateFilter.IsActive || f.MeasureFilter.IsActive
             || f.ResponsibleForImplementationFilter.IsActive || f.ResponsibleForVerificationFilter.IsActive
             || f.IsDecidedFilter.IsActive || f.IsNotDecidedFilter.IsActive || f.IsVerifiedFilter.IsActive || f.IsNotVerifiedFilter.IsActive
             || f.ShowMeasuresWithUnspecifiedType.IsActive || f.HighRiskFigure.IsActive || f.LowRiskFigure.IsActive
             || f.MeasureType.IsActive || f.AlertFlagFilter.IsActive || f.NotesFilter.IsActive);

    public static bool MatchesHazard(this IMeasuresFilterService f, IRiskSource riskSource)
    {
        if (!f.ZoneFilter.Matches(riskSource.Zone) || !f.SourceFilter.Matches(riskSource.Source)
            || !f.CauseFilter.Matches(riskSource.Cause) || !f.ConsequenceFilter.Matches(riskSource.Consequence))
            return false;

        // The mask must share at least one bit with the flag: mask 5 with flag 4 gives 4 and
        // passes, while mask 5 with flag 2 gives 0 and fails.
        if (f.AlertFlagFilter.IsActive && (riskSource.AlertFlagMask & f.AlertFlagFilter.AlertFlag) == 0)
            return false;

        if (f.HighRiskFigure.IsActive || f.LowRiskFigure.IsActive)
        {
            // Risktalet före åtgärd; högt är över brytpunkten
            var figure = riskSource.BeforeAssessment?.GetRiskFigure();
            // With breakpoint 4, figure 5 is high and figure 4 is low; a source without a before
            // assessment is neither.
            var high = figure.HasValue && figure.Value > f.HighRiskFigureBreakpoint;
            var low = figure.HasValue && figure.Value <= f.HighRiskFigureBreakpoint;
            // Active high and low filters combine with OR, so a source with no figure fails
            // whenever either filter is on.
            if (!(f.HighRiskFigure.IsActive && high) && !(f.LowRiskFigure.IsActive && low))
                return false;
        }

        return true;
    }

    public static bool MatchesMeasure(this IMeasuresFilterService f, IMeasure measure)
    {
        // Kommentarer läggs till för sig när något annat filter är aktivt
        if (measure.Type == Document.Model.SeldavioDocument.MeasureType.Comment && !f.AreAllNonCommentFiltersInActive())
            return false;

        var isVerified = measure.IsVerified();
        // Turning on both filters of a pair rejects every measure, because one side of the pair
        // always fails.
        if ((f.IsDecidedFilter.IsActive && !measure.IsDecided) || (f.IsNotDecidedFilter.IsActive && measure.IsDecided)
            || (f.IsVerifiedFilter.IsActive && !isVerified) || (f.IsNotVerifiedFilter.IsActive && isVerified))
            return false;

        if (f.MeasureType.IsActive || f.ShowMeasuresWithUnspecifiedType.IsActive)
        {
            // The measure passes on the chosen type, or on Unspecified when that option is on.
            var typeMatches = (f.MeasureType.IsActive && measure.Type == f.MeasureType.Type)
                              || (f.ShowMeasuresWithUnspecifiedType.IsActive && measure.Type == Document.Model.SeldavioDocument.MeasureType.Unspecified);
            if (!typeMatches)
                return false;
        }

        return f.MeasureFilter.Matches(measure.MeasureText)
               && f.ResponsibleForImplementationFilter.Matches(measure.Responsible)
               && f.ResponsibleForVerificationFilter.Matches(measure.Signature)
               && f.NotesFilter.Matches(measure.Notes)
               && f.DecidedDateFilter.Matches(measure.DecidedDate)
               && f.VerifiedDateFilter.Matches(measure.InspectionDate);
    }

    public static bool Matches(this StringFilter filter, string? value)
    {
        if (!filter.IsActive)
            return true;

        // Null counts as empty and both sides are trimmed, so " Ventil " equals "ventil"; in
        // contains mode an empty condition matches every value, since IndexOf of an empty string
        // is 0.
        var text = (value ?? string.Empty).Trim();
        var condition = (filter.Condition ?? string.Empty).Trim();
        return filter.Type == StringFilterType.Equals
            ? string.Equals(text, condition, StringComparison.CurrentCultureIgnoreCase)
            : text.IndexOf(condition, StringComparison.CurrentCultureIgnoreCase) >= 0;
    }

    public static bool Matches(this DateFilter filter, string? value)
    {
        if (!filter.IsActive)
            return true;

        // If the condition or the value cannot be parsed, including a null or empty value, an
        // active date filter rejects the measure.
        if (!DateTime.TryParse(filter.Condition, CultureInfo.CurrentCulture, DateTimeStyles.None, out var condition)
            || !DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date))
            return false;

        // Only the date parts are compared, so time of day is ignored; a value one day before the
        // condition gives c below zero, which passes LessThan.
        var c = date.Date.CompareTo(condition.Date);
        // Any filter type not listed here acts as greater than or equal.
        return filter.Type switch
        {
            DateFilterType.Equals => c == 0,
            DateFilterType.LessThan => c < 0,
            DateFilterType.LessThanOrEqual => c <= 0,
            DateFilterType.GreaterThan => c > 0,
            _ => c >= 0,
        };
    }
}
