/*
 * Checks the figures RiskAssessment derives for each assessment method, using small hand-picked
 * inputs: GetRiskFigure for the default method, GetPLrValues with and without reduction,
 * GetCategoryValues across the four categories, and GetSILValues inside and outside its matrix.
 * The expected values are taken as given from the code under test; no figure is computed in the
 * tests themselves.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Xunit;

namespace Seldavio.Tests.DocumentModel
{
    public class RiskAssessmentTests
    {
        /// <summary>
        /// Sets the fields the default, category and SIL methods read; the PLr test sets
        /// ExposurePLr and AvoidancePLr itself instead.
        /// </summary>
        private static RiskAssessment Assessment(RiskAssessmentMethod method, int severity, int exposure, int occurance, int avoidance, bool lessThan10Min = false) =>
            new RiskAssessment
            {
                Method = method,
                Severity = severity,
                Exposure = exposure,
                Occurance = occurance,
                Avoidance = avoidance,
                LessThan10MinExposure = lessThan10Min,
            };

        /// <summary>
        /// Severity 2 with the other three at 5 gives 6, and severity 4 with the rest at 1 gives 4.
        /// With short exposure and avoidance 0 there is no figure at all.
        /// </summary>
        [Fact]
        public void RiskFigureComesFromSeverityAndProbabilityWithLongExposureCountingOneMore()
        {
            Assert.Equal(6, Assessment(RiskAssessmentMethod.Default, 2, 5, 5, 5).GetRiskFigure());
            Assert.Equal(4, Assessment(RiskAssessmentMethod.Default, 4, 1, 1, 1).GetRiskFigure());
            Assert.Null(Assessment(RiskAssessmentMethod.Default, 4, 1, 1, 0, lessThan10Min: true).GetRiskFigure());
        }

        /// <summary>
        /// Severity 3 with ExposurePLr 2 and AvoidancePLr 1 gives d; PLrReduce lowers it to c;
        /// under the default method no PLr values exist.
        /// </summary>
        [Fact]
        public void PLrFollowsTheRiskGraphAndReductionLowersItOneStep()
        {
            var assessment = new RiskAssessment { Method = RiskAssessmentMethod.PLr, Severity = 3, ExposurePLr = 2, AvoidancePLr = 1 };
            Assert.Equal("d", assessment.GetPLrValues()!.Value.GetPLrName());

            assessment.PLrReduce = true;
            Assert.Equal("c", assessment.GetPLrValues()!.Value.GetPLrName());
            Assert.Null(Assessment(RiskAssessmentMethod.Default, 3, 2, 2, 2).GetPLrValues());
        }

        /// <summary>
        /// Severity 3 reaches 1-2, 2-3, 3 and 4 as exposure and avoidance rise, while severity 2
        /// with the same inputs as the category 4 case gives only 1.
        /// </summary>
        [Fact]
        public void CategoryGivesAllFourClassesForSeriousInjury()
        {
            Assert.Equal("1-2", Assessment(RiskAssessmentMethod.Category, 3, 1, 1, 1).GetCategoryValues()!.Value.GetCategoryText());
            Assert.Equal("2-3", Assessment(RiskAssessmentMethod.Category, 3, 1, 1, 5).GetCategoryValues()!.Value.GetCategoryText());
            Assert.Equal("3", Assessment(RiskAssessmentMethod.Category, 3, 4, 1, 1).GetCategoryValues()!.Value.GetCategoryText());
            Assert.Equal("4", Assessment(RiskAssessmentMethod.Category, 3, 5, 1, 3).GetCategoryValues()!.Value.GetCategoryText());
            Assert.Equal("1", Assessment(RiskAssessmentMethod.Category, 2, 5, 1, 3).GetCategoryValues()!.Value.GetCategoryText());
        }

        /// <summary>
        /// Translate(null) turns the name into text without a translator; a pair outside the matrix
        /// gives an empty name instead of throwing.
        /// </summary>
        [Fact]
        public void SilFromTheMatrixWithOtherMeasureAndOutOfRange()
        {
            Assert.Equal("1", Assessment(RiskAssessmentMethod.SIL, 3, 3, 3, 3, lessThan10Min: true).GetSILValues()!.Value.GetSILName().Translate(null));
            Assert.Equal("AÅ", Assessment(RiskAssessmentMethod.SIL, 3, 2, 2, 2, lessThan10Min: true).GetSILValues()!.Value.GetSILName().Translate(null));
            Assert.True(new SILValues(S: 9, K: 5).GetSILName().IsEmpty);
        }
    }
}
