namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Type of UseOfWorkEquipment directive is assessed for
	/// </summary>
	public enum UseOfWorkEquipmentType
	{
		/// <summary>
		/// Unspecified
		/// </summary>
		Undefined,

		/// <summary>
		/// Pre-existing machinery
		/// </summary>
		Existing,

		/// <summary>
		/// Major transformations
		/// </summary>
		Transformation,
	}
}
