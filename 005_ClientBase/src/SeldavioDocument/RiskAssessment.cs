namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Representerar riskbedömning
    /// </summary>
    public sealed class RiskAssessment : IRiskAssessment
	{
		/// <inheritdoc/>
		public RiskAssessmentMethod Method { get; set; }

		/// <inheritdoc/>
		public int? Severity { get; set; }

		/// <inheritdoc/>
		public int? Exposure { get; set; }

		/// <inheritdoc/>
		public int? ExposurePLr { get; set; }

		/// <inheritdoc/>
		public bool LessThan10MinExposure { get; set; }

		/// <inheritdoc/>
		public int? Occurance { get; set; }

		/// <inheritdoc/>
		public int? Avoidance { get; set; }

		/// <inheritdoc/>
		public int? AvoidancePLr { get; set; }

		/// <inheritdoc/>
		public bool PLrReduce { get; set; }
	}
}
