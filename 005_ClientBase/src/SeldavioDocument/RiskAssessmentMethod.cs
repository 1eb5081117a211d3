using Seldavio.Document.Model.Schema;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Risk assessment calculation methods
	/// </summary>
	public enum RiskAssessmentMethod
	{
		/// <summary>
		/// Default method
		/// </summary>
		Default,

		/// <summary>
		/// PLr calculation method
		/// </summary>
		PLr,

		/// <summary>
		/// Category calculation method
		/// </summary>
		Category,

		/// <summary>
		/// SIL calculation method
		/// </summary>
		SIL,
	}
}
