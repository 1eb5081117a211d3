namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Type of machinery the risk assessment is made regarding
	/// </summary>
	public enum MachineryDirectiveType
	{
		/// <summary>
		/// As the first member, this is 0 and is the default of an unassigned field.
		/// </summary>
		Undefined,
		NewMachinery,
		PartOfMachinery,
		SmallScaleTransformation,
		ExistingMachinery,
	}
}
