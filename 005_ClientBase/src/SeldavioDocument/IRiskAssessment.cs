using Seldavio.Document.Model.Schema;
using Seldavio.Services.Meta.Attributes;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Risk measured with either PLr or Risk category
	/// </summary>
	public interface IRiskAssessment
	{
		/// <summary>
		/// Risk assessment method
		/// </summary>
		[PropertyDefault(RiskAssessmentMethod.Default)]
		[RiskAssessmentParameter]
		RiskAssessmentMethod Method { get; set; }

		/// <summary>
		/// S
		/// </summary>
		[RiskAssessmentParameter]
		int? Severity { get; set; }

		/// <summary>
		/// F/E
		/// </summary>
		[RiskAssessmentParameter]
		int? Exposure { get; set; }

		/// <summary>
		/// F/E (PLr-method version)
		/// </summary>
		[RiskAssessmentParameter]
		int? ExposurePLr { get; set; }

		/// <summary>
		/// Marked with PropertyDefault(true). The nullable int parameters here carry no
		/// PropertyDefault.
		/// </summary>
		[PropertyDefault(true)]
		[RiskAssessmentParameter]
		bool LessThan10MinExposure { get; set; }

		/// <summary>
		/// P
		/// </summary>
		[RiskAssessmentParameter]
		int? Occurance { get; set; }

		/// <summary>
		/// O
		/// </summary>
		[RiskAssessmentParameter]
		int? Avoidance { get; set; }

		/// <summary>
		/// Avoidance value for the PLr method. It is kept apart from Avoidance, just as ExposurePLr
		/// is kept apart from Exposure.
		/// </summary>
		[RiskAssessmentParameter]
		int? AvoidancePLr { get; set; }

		/// <summary>
		/// True if PLr is below "d"
		/// </summary>
		[RiskAssessmentParameter]
		bool PLrReduce { get; set; }
	}
}
