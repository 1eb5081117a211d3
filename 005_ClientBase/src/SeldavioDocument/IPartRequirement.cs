/*
 * Describes one machine part with its supplier and the requirements set for that supplier. Every
 * field is nullable text except the approval flag.
 */
using System.ComponentModel;
using Seldavio.Services.Meta.Attributes;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Element/primary part of machinery requiring design provisions and/or technical measures
	/// </summary>
	public interface IPartRequirement:
		INotifyPropertyChanged
	{
		[PropertyName("ID-nr")]
		string? Id { get; set; }

		[PropertyName("Maskindel/apparat/installation")]
		string? Part { get; set; }

		[PropertyName("Leverantör/underleverantör/installatör")]
		string? Subsupplier { get; set; }

		[PropertyName("Krav på leverantör/underleverantör/installatör")]
		string? SubsupplierRequirements { get; set; }

		/// <summary>
		/// YearOfManufacture is text, so no range or format is enforced.
		/// </summary>
		[PropertyName("Tillv. år")]
		string? YearOfManufacture { get; set; }
		
		/// <summary>
		/// Approved is a plain bool, so an unset value reads as false.
		/// </summary>
		[PropertyName("Godk.")]
		bool Approved { get; set; }
	}
}
