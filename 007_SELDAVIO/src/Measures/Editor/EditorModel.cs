using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Measures.Editor
{
    /// <summary>
    /// Needed to be able to access the parent objects from a flattened list <see cref="MeasuresView"/>.
    /// </summary>
    public record MeasureWithParent(IMeasure measure, IRiskSource riskSource, IMeasurePlanItem measurePlanItem);

    /// <summary>
    /// Orders the flattened measure list by a chosen column, parsing free-text dates with a
    /// caller-chosen field order.
    /// </summary>
    public class MeasureSorting
    {
        #region Sorting

        // Regex for finding a date without delimiters in a string. Note the trailing word boundary, which
        // means that the character right after the digits is not a word character (letter, digit or underscore).
        // useful for 6 or 8 character long dates.
        private static readonly Regex reNonDelimitedDate = new Regex(@"(?<date>\d{6}|\d{8})\b", RegexOptions.Compiled);

        // Regexes for finding a date without delimiters in a string, ending at a word boundary.
        // useful for 8 character long dates.
        private static readonly Regex reYearMonthDayLong = new Regex(@"(?<year>\d{4})(?<month>\d{2})(?<day>\d{2})\b", RegexOptions.Compiled);
        private static readonly Regex reDayMonthYearLong = new Regex(@"(?<day>\d{2})(?<month>\d{2})(?<year>\d{4})\b", RegexOptions.Compiled);
        /// <summary>
        /// Same pattern as reDayMonthYearLong with day and month swapped in the group names.
        /// </summary>
        private static readonly Regex reMonthDayYearLong = new Regex(@"(?<month>\d{2})(?<day>\d{2})(?<year>\d{4})\b", RegexOptions.Compiled);

        // useful for 6 character long dates.
        private static readonly Regex reYearMonthDayShort = new Regex(@"(?<year>\d{2})(?<month>\d{2})(?<day>\d{2})\b", RegexOptions.Compiled);
        private static readonly Regex reDayMonthYearShort = new Regex(@"(?<day>\d{2})(?<month>\d{2})(?<year>\d{2})\b", RegexOptions.Compiled);
        /// <summary>
        /// Same pattern as reDayMonthYearShort. Only the group names swap day and month, so
        /// dateFormat alone decides how the digits are read.
        /// </summary>
        private static readonly Regex reMonthDayYearShort = new Regex(@"(?<month>\d{2})(?<day>\d{2})(?<year>\d{2})\b", RegexOptions.Compiled);

        // Regexes for finding a delimited date in a string, ending at a word boundary.
        // Any non-digit characters are accepted as delimiters; the year has 4 or 2 digits.
        private static readonly Regex reYearMonthDay = new Regex(@"(?<year>\d{4}|\d{2})[^0-9]+(?<month>\d{1,2})[^0-9]+(?<day>\d{1,2})\b", RegexOptions.Compiled);
        private static readonly Regex reDayMonthYear = new Regex(@"(?<day>\d{1,2})[^0-9]+(?<month>\d{1,2})[^0-9]+(?<year>\d{4}|\d{2})\b", RegexOptions.Compiled);
        private static readonly Regex reMonthDayYear = new Regex(@"(?<month>\d{1,2})[^0-9]+(?<day>\d{1,2})[^0-9]+(?<year>\d{4}|\d{2})\b", RegexOptions.Compiled);
        /// <summary>
        /// returns a valid key for sorting a string that contains a date.
        /// returns -1 if no key could be extracted.
        /// </summary>
        private static long GetDateSortKey(string dateString, SortingDateFormat dateFormat)
        {
            if (dateString == null)
            {
                return -1;
            }

            // trim the string to remove surrounding whitespace.
            dateString = dateString.Trim();

            Regex re;

            // Any failure here, including a dateFormat missing from the lookup tables below,
            // becomes -1 so one bad string never aborts the whole sort.
            try
            {
                // decide based on the length of the date string which regex to use.
                if (reNonDelimitedDate.IsMatch(dateString))
                {
                    // this is the length of the non-delimited date string.
                    int length = reNonDelimitedDate.Match(dateString).Groups["date"].Length;
                    // combine the regex and the sort type to decide which regex to use.
                    Tuple<int, SortingDateFormat> tuple = new(length, dateFormat);
                    // Tuple has value equality, so the freshly built tuple finds its matching key
                    // here. The length is always 6 or 8 because of reNonDelimitedDate.
                    Dictionary<Tuple<int, SortingDateFormat>, Regex> lengthReDict = new() {
                        { new(8, SortingDateFormat.YearMonthDay), reYearMonthDayLong},
                        { new(8, SortingDateFormat.DayMonthYear), reDayMonthYearLong},
                        { new(8, SortingDateFormat.MonthDayYear), reMonthDayYearLong},
                        { new(6, SortingDateFormat.YearMonthDay), reYearMonthDayShort},
                        { new(6, SortingDateFormat.DayMonthYear), reDayMonthYearShort},
                        { new(6, SortingDateFormat.MonthDayYear), reMonthDayYearShort},
                    };
                    re = lengthReDict[tuple];
                }
                else
                {
                    Dictionary<SortingDateFormat, Regex> dateFormatReDict = new() {
                        { SortingDateFormat.YearMonthDay, reYearMonthDay},
                        { SortingDateFormat.DayMonthYear, reDayMonthYear},
                        { SortingDateFormat.MonthDayYear, reMonthDayYear},
                    };
                    re = dateFormatReDict[dateFormat];
                }

                Match m = re.Match(dateString);

                if (m.Success)
                {
                    // convert into numeric primitives
                    long year = long.Parse(m.Groups["year"].Value);
                    long month = long.Parse(m.Groups["month"].Value);
                    long day = long.Parse(m.Groups["day"].Value);

                    bool invalid = false;

                    // && binds tighter than ||, so this rejects years 81 to 1899 and anything
                    // above 2080. A four-digit "0050" passes as 50 and later becomes 2050.
                    if (year > 80 && year < 1900 || year > 2080)
                    {
                        // valid years are 0 to 80 and 1900 to 2080.
                        invalid = true;
                    }

                    // Day is checked only against 31, not against the month, so 31 February is
                    // kept and sorts between 28 February and 1 March.
                    if (month < 1 || month > 12 || day < 1 || day > 31)
                    {
                        invalid = true;
                    }

                    if (invalid)
                    {
                        // Every unparsable date shares the key -1, so these items come first when
                        // ascending and last when descending.
                        return -1;
                    }
                    else
                    {
                        // two digit years stand for 2000 to 2080.
                        if (year <= 80)
                        {
                            // Two-digit years are mapped only into 2000 to 2080, never into the
                            // 1900s.
                            year += 2000;
                        }
                        // Packs the date into one comparable number, e.g. 7 May 2023 (or "230507"
                        // read as YearMonthDay) gives 2023 * 10000 + 100 * 5 + 7 = 20230507.
                        return year * 10000 + 100 * month + day;
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static MeasureWithParent[] SortMeasures(MeasureWithParent[] items, MeasureSortOrder sortOrder, bool ascending, SortingDateFormat dateFormat)
        {
            // Returns the same array instance, while every other branch returns a new array.
            // OrderBy is stable, so ties keep their input order.
            if (sortOrder == MeasureSortOrder.None)
            {
                return items;
            };

            if (ascending)
            {
                switch (sortOrder)
                {
                    case MeasureSortOrder.RiskBefore:
                        // A missing assessment yields null, which sorts before every figure here
                        // and after every figure in the descending branch.
                        return items.OrderBy(x => x.riskSource.BeforeAssessment?.GetRiskFigure()).ToArray();
                    case MeasureSortOrder.RiskAfter:
                        return items.OrderBy(x => x.riskSource.AfterAssessment?.GetRiskFigure()).ToArray();
                    case MeasureSortOrder.ImplementedDate: {
                        return items.OrderBy(x => GetDateSortKey(x.measure.DecidedDate, dateFormat)).ToArray();
                    }
                    case MeasureSortOrder.VerifiedDate: {
                            return items.OrderBy(x => GetDateSortKey(x.measure.InspectionDate, dateFormat)).ToArray();
                    }
                    case MeasureSortOrder.ResponsibleForImplementation:
                        // Strings compare with the default culture-sensitive string comparer.
                        return items.OrderBy(x => x.measure.Responsible).ToArray();
                    case MeasureSortOrder.ResponsibleForVerifiation:
                        return items.OrderBy(x => x.measure.Signature).ToArray();
                    default:
                        // Any sort order not handled above throws instead of silently returning
                        // the items unsorted.
                        throw new Exception("Unknown sort order: " + sortOrder);
                }
            }
            else
            {
                switch (sortOrder)
                {
                    case MeasureSortOrder.RiskBefore:
                        return items.OrderByDescending(x => x.riskSource.BeforeAssessment?.GetRiskFigure()).ToArray();
                    case MeasureSortOrder.RiskAfter:
                        return items.OrderByDescending(x => x.riskSource.AfterAssessment?.GetRiskFigure()).ToArray();
                    case MeasureSortOrder.ImplementedDate: {
                            return items.OrderByDescending(x => GetDateSortKey(x.measure.DecidedDate, dateFormat)).ToArray();
                    }
                    case MeasureSortOrder.VerifiedDate: {
                            return items.OrderByDescending(x => GetDateSortKey(x.measure.InspectionDate, dateFormat)).ToArray();
                    }
                    case MeasureSortOrder.ResponsibleForImplementation:
                        return items.OrderByDescending(x => x.measure.Responsible).ToArray();
                    case MeasureSortOrder.ResponsibleForVerifiation:
                        return items.OrderByDescending(x => x.measure.Signature).ToArray();
                    default:
                        throw new Exception("Unknown sort order: " + sortOrder);
                }
            }
        }
        #endregion
    }
}
