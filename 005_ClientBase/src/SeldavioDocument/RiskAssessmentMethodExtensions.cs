using System.Collections.Generic;

namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Vilken metod som ska visas på det medföljande gränssnittet, RiskAssessmentList_IRiskAssessment.xaml, som Default.
    /// </summary>
    public static class RiskAssessmentMethodExtensions
    {
        /// <summary>
        /// Methods selectable for Before: Default plus PLr and SIL.
        /// </summary>
        public static readonly IReadOnlyList<RiskAssessmentMethod> SelectableBefore =
            new[] { RiskAssessmentMethod.Default, RiskAssessmentMethod.PLr, RiskAssessmentMethod.SIL };
        /// <summary>
        /// After offers only Default, so PLr and SIL cannot be picked there.
        /// </summary>
        public static readonly IReadOnlyList<RiskAssessmentMethod> SelectableAfter =
            new RiskAssessmentMethod[] { RiskAssessmentMethod.Default };
    }
}
