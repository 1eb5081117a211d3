namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Types of measures
	/// </summary>
	public enum MeasureType
	{
		/// <summary>
		/// Type unspecified
		/// </summary>
		Unspecified,

		/// <summary>
		/// Comment
		/// </summary>
		Comment,

		/// <summary>
		/// Construction safeguard
		/// </summary>
		ConstructionSafeguard,

		/// <summary>
		/// Documentation
		/// </summary>
		Documentation,

		/// <summary>
		/// Marking
		/// </summary>
		Marking,

		/// <summary>
		/// Other type
		/// </summary>
		Other,
	}
}
