/*
 * Undefined is 0, so an unset field reads as Undefined.
 */
namespace Seldavio.Document.Model.SeldavioDocument
{
	public enum UseOfWorkEquipmentLegalFrameworkType
	{
		/// <summary>
		/// Unspecified
		/// </summary>
		Undefined,
		AFS,
		Directive,
		AFS2023
	}
}
