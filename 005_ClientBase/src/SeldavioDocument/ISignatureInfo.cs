/*
 * Holds a signee's two text fields and reports changes through INotifyPropertyChanged.
 */
using System.ComponentModel;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Name and initials of signee
	/// </summary>
	public interface ISignatureInfo:
		INotifyPropertyChanged
	{
		/// <summary>
		/// Labelled Initialer; Signature beside it is labelled Hela namnet.
		/// </summary>
		[PropertyName("Initialer")]
		[FixLater("bad name?")]
		string? BlockLetter { get; set; }

		[PropertyName("Hela namnet")]
		string? Signature { get; set; }
	}
}
