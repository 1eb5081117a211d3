/*
 * Computes risk-assessment results from the ordinal scores on an IRiskAssessment: a numeric risk
 * figure, a PLr letter, a category text and a SIL name. Exposure, occurrence and avoidance are
 * summed by GetProbability, and that sum is banded into a column index, while severity picks the
 * row of the risk-figure and SIL tables. The PLr, category and SIL results each take two calls: a
 * Get…Values method that returns null unless the assessment's Method matches and the needed scores
 * are set, then a name or text method on the returned struct.
 */
using System;
using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public static class RiskAssessmentExtensions
    {
        /// <summary>
        /// Sentinel for IsEmpty: a score that is null or equals -1 counts as unset.
        /// </summary>
        private const int NEG_ONE_IS_EMPTY = -1;
        /// <summary>
        /// Marker cell in SIL_matrix that GetSILName turns into a translatable text instead of
        /// passing it through.
        /// </summary>
        private const string OTHER_MEASURE = "OM";
        /// <summary>
        /// Rows are indexed by 4 - Severity, so row 0 is severity 4 and row 3 is severity 1.
        /// Columns are the probability bands from GetProbabilityIndex.
        /// </summary>
        public static readonly int[,] riskFigureTabletable = new int[,]
        {
            { 4, 5, 6, 7, 8 },
            { 3, 4, 5, 6, 7 },
            { 2, 3, 4, 5, 6 },
            { 1, 2, 3, 4, 5 }
        };

        /// <summary>
        /// Raises a set Exposure by one, capped at 5, unless LessThan10MinExposure is true. For
        /// example, 3 becomes 4 and 5 stays 5. A null Exposure is returned unchanged.
        /// </summary>
        public static int? GetExposureWithTime(this IRiskAssessment riskAssessment)
        {
            if (riskAssessment.Exposure.HasValue && riskAssessment.LessThan10MinExposure == false)
            {
                return Math.Min(5, riskAssessment.Exposure.Value + 1);
            }
            return riskAssessment.Exposure;
        }

        /// <summary>
        /// Returns null if any of the three inputs is missing. Otherwise it returns their sum; for
        /// example, exposure-with-time 4, occurrence 3 and avoidance 2 give 9.
        /// </summary>
        public static int? GetProbability(this IRiskAssessment riskAssessment)
        {
            int? exposureWithTime = riskAssessment.GetExposureWithTime();
            if (
                exposureWithTime.HasValue &&
                riskAssessment.Occurance.HasValue &&
                riskAssessment.Avoidance.HasValue)
            {
                return exposureWithTime.Value + riskAssessment.Occurance.Value + riskAssessment.Avoidance.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Worked example: probability 9 falls in band 2, and severity 3 selects row 1, giving
        /// riskFigureTabletable[1, 2] = 5. Severity must be 1 to 4 for the row index to fit the
        /// four table rows.
        /// </summary>
        public static int? GetRiskFigure(this IRiskAssessment riskAssessment)
        {
            int probabilityIndex = -1;
            int? probability = riskAssessment.GetProbability();
            if (probability.HasValue && riskAssessment.Severity.HasValue)
            {
                probabilityIndex = GetProbabilityIndex(probability.Value);
                // A probability outside 3 to 15 has no column, so there is no risk figure.
                if (probabilityIndex < 0)
                {
                    return null;
                }
                int severityIndex = (4 - riskAssessment.Severity.Value);
                return riskFigureTabletable[severityIndex, probabilityIndex];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Maps a probability sum to one of five bands: 3-4, 5-7, 8-10, 11-13 and 14-15. Any other
        /// value gives -1.
        /// </summary>
        public static int GetProbabilityIndex(int probability)
        {
            if (probability >= 3 && probability <= 4)
            {
                return 0;
            }
            else if (probability >= 5 && probability <= 7)
            {
                return 1;
            }
            else if (probability >= 8 && probability <= 10)
            {
                return 2;
            }
            else if (probability >= 11 && probability <= 13)
            {
                return 3;
            }
            else if (probability >= 14 && probability <= 15)
            {
                return 4;
            }
            else
            {
                return -1;
            }
        }

        public static bool IsNullOrEmpty(this IRiskAssessment assessment)
        {
            // The null check short-circuits, so IsEmpty is only called on a real instance.
            return assessment == null || assessment.IsEmpty();
        }

        public static bool IsEmpty(this IRiskAssessment assessment)
        {
            // The assessment is empty only if every score is unset (null or -1) and PLrReduce is
            // false.
            return assessment.Occurance.GetValueOrDefault(NEG_ONE_IS_EMPTY) == NEG_ONE_IS_EMPTY &&
                assessment.Exposure.GetValueOrDefault(NEG_ONE_IS_EMPTY) == NEG_ONE_IS_EMPTY &&
                assessment.Avoidance.GetValueOrDefault(NEG_ONE_IS_EMPTY) == NEG_ONE_IS_EMPTY &&
                assessment.Severity.GetValueOrDefault(NEG_ONE_IS_EMPTY) == NEG_ONE_IS_EMPTY &&
                assessment.AvoidancePLr.GetValueOrDefault(NEG_ONE_IS_EMPTY) == NEG_ONE_IS_EMPTY &&
                assessment.ExposurePLr.GetValueOrDefault(NEG_ONE_IS_EMPTY) == NEG_ONE_IS_EMPTY &&
                assessment.PLrReduce == false;
        }

        /// <summary>
        /// Each row holds S, F and P values (1 or 2) followed by an index into PLrNames.
        /// </summary>
        private static readonly int[,] plrmapping = new int[,]
        {
            { 1, 1, 1, 0 },
            { 1, 1, 2, 1 },
            { 1, 2, 1, 1 },
            { 1, 2, 2, 2 },
            { 2, 1, 1, 2 },
            { 2, 1, 2, 3 },
            { 2, 2, 1, 3 },
            { 2, 2, 2, 4 }
        };
        private static readonly string[] PLrNames = new string[]
        {
            "a", "b", "c", "d", "e"
        };
        /// <summary>
        /// Returns null unless the method is PLr and both ExposurePLr and AvoidancePLr are set. S
        /// becomes 2 for severity above 2 and 1 otherwise, which includes an unset severity, read
        /// as 0.
        /// </summary>
        public static PLrValues? GetPLrValues(this IRiskAssessment riskAssessment)
        {
            if (riskAssessment == null ||
                riskAssessment.Method != RiskAssessmentMethod.PLr)
            {
                return null;
            }
            if (
                riskAssessment.ExposurePLr.HasValue &&
                riskAssessment.AvoidancePLr.HasValue
                )
            {
                FixLater.Do("This isn't really how this should work...");
                return new PLrValues(
                    S: riskAssessment.Severity.GetValueOrDefault() > 2 ? 2 : 1,
                    F: riskAssessment.ExposurePLr.Value,
                    P: riskAssessment.AvoidancePLr.Value,
                    PLrReduce: riskAssessment.PLrReduce
                );
            }
            else
            {
                return null;
            }
        }

        public static string GetPLrName(this PLrValues pLrValues)
        {
            bool found = false;
            int index = -1;
            // Scans every row without breaking early, so if several rows matched, the last one
            // would win.
            for (int i = 0; i <= plrmapping.GetUpperBound(0); ++i)
            {
                if (
                    pLrValues.S == plrmapping[i, 0] &&
                    pLrValues.F == plrmapping[i, 1] &&
                    pLrValues.P == plrmapping[i, 2]
                )
                {
                    index = plrmapping[i, 3];
                    // PLrReduce lowers the level by one step but never below index 0. For example,
                    // S=2, F=1, P=2 maps to index 3 ("d"), or index 2 ("c") when reduced.
                    if (pLrValues.PLrReduce && (index > 0))
                    {
                        --index;
                    }
                    found = true;
                }
            }
            // Returns an empty string when no row matches, for example when a value is outside 1
            // to 2.
            return found ? PLrNames[index] : string.Empty;
        }


        /// <summary>
        /// Returns null unless the method is Category and both Exposure and Avoidance are set.
        /// </summary>
        public static CategoryValues? GetCategoryValues(this IRiskAssessment riskAssessment)
        {
            if (riskAssessment == null ||
                riskAssessment.Method != RiskAssessmentMethod.Category)
            {
                return null;
            }
            if (
                riskAssessment.Exposure.HasValue && riskAssessment.Avoidance.HasValue)
            {
                FixLater.Do("This isn't really how this should work...");
                // P defaults to 1 and becomes 2 only when Avoidance is 5 or 3.
                int p = 1;
                // 40000:165    Skydd ej möjligt → Oförändrad
                if (riskAssessment.Avoidance.Value == 5) p = 2;
                else if (riskAssessment.Avoidance.Value == 3) p = 2;
                // F is 2 for Exposure 4 or 5 and 1 otherwise. S follows the same severity rule as
                // the PLr values.
                return new CategoryValues(
                    S: riskAssessment.Severity.GetValueOrDefault() > 2 ? 2 : 1,
                    F: (riskAssessment.Exposure.Value == 5 || riskAssessment.Exposure.Value == 4) ? 2 : 1,
                    P: p
                );
            }
            else
            {
                return null;
            }
        }

        public static string GetCategoryText(this CategoryValues categoryValues)
        {
            // S == 1 yields "1" whatever F and P are. Otherwise F and P choose the text; for
            // example, F=2 and P=1 give "3".
            if (categoryValues.S == 1)
                return "1";
            else if (categoryValues.F == 1 && categoryValues.P == 1)
                return "1-2";
            else if (categoryValues.F == 1 && categoryValues.P == 2)
                return "2-3";
            else if (categoryValues.F == 2 && categoryValues.P == 1)
                return "3";
            else if (categoryValues.F == 2 && categoryValues.P == 2)
                return "4";
            else
                return string.Empty;
        }

        /// <summary>
        /// Rows are indexed by 4 - K (severity) and columns by the same probability bands as the
        /// risk-figure table.
        /// </summary>
        private static string[,] SIL_matrix = new string[4, 5]
        {
            { "2", "2", "2", "3", "3", },
            { "-", OTHER_MEASURE, "1", "2", "3", },
            { "-", "-", OTHER_MEASURE, "1", "2", },
            { "-", "-", "-", OTHER_MEASURE, "1", }
        };

        /// <summary>
        /// Requires the SIL method, a set Severity and a computable probability. S carries the
        /// probability sum and K carries the severity.
        /// </summary>
        public static SILValues? GetSILValues(this IRiskAssessment riskAssessment)
        {
            if (riskAssessment == null ||
                riskAssessment.Method != RiskAssessmentMethod.SIL ||
                riskAssessment.Severity == null)
            {
                return null;
            }
            int? probability = riskAssessment.GetProbability();
            if (!probability.HasValue)
            {
                return null;
            }
            return new SILValues(
                S: probability.Value,
                K: riskAssessment.Severity.Value
            );
        }

        public static TString GetSILName(this SILValues sILValues)
        {
            int pIndex = -1; // probability (S) index
            if (sILValues.S >= 3 && sILValues.S <= 4)
            {
                pIndex = 0;
            }
            else if (sILValues.S >= 5 && sILValues.S <= 7)
            {
                pIndex = 1;
            }
            else if (sILValues.S >= 8 && sILValues.S <= 10)
            {
                pIndex = 2;
            }
            else if (sILValues.S >= 11 && sILValues.S <= 13)
            {
                pIndex = 3;
            }
            else if (sILValues.S >= 14 && sILValues.S <= 15)
            {
                pIndex = 4;
            }
            else
            {
                return TString.Empty;
            }
            // Checking K before indexing keeps severityIndex within the four matrix rows.
            if (sILValues.K < 1 || sILValues.K > 4)
            {
                return TString.Empty;
            }
            int severityIndex = (4 - sILValues.K);
            // Worked example: S=9 gives pIndex 2, and K=3 gives row 1, so the cell is "1". With
            // S=6 and K=2, the cell is "-".
            string basename = SIL_matrix[severityIndex, pIndex];
            if (basename == OTHER_MEASURE)
            {
                return TString.Create("AÅ¤förkortning av 'annan åtgärd'");
            }
            else
            {
                return basename.DontTranslate();
            }
        }
    }
}
