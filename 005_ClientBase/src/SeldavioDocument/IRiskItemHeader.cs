using System.ComponentModel;
using Seldavio.Document.Model.Schema;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Header of a risk item
	/// </summary>
	public interface IRiskItemHeader: INotifyPropertyChanged
	{
		/// <summary>
		/// If the header is applicable
		/// </summary>
		bool Applicable { get; set; }

		/// <summary>
		/// The schema for the header
		/// </summary>
		ISchemaHeader SchemaHeader { get; }
	}
}
