/*
 * Checks SafetyDistances.ReachOverHighRisk: inputs between table rows take the safer of the two
 * entries, and a pair with no applicable entry gives null.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Xunit;

namespace Seldavio.Tests.DocumentModel
{
    public class SafetyDistancesTests
    {
        [Fact]
        public void ReachOverTakesTheSaferTableValueBetweenRowsAndColumns()
        {
            Assert.Equal(1300, SafetyDistances.ReachOverHighRisk(2300, 1100)); // rows 2400 and 2200, column 1000
            Assert.Equal(800, SafetyDistances.ReachOverHighRisk(1300, 1800)); // rows 1400 and 1200
            Assert.Equal(0, SafetyDistances.ReachOverHighRisk(2700, 1000));
            Assert.Null(SafetyDistances.ReachOverHighRisk(1400, 900));
        }
    }
}
