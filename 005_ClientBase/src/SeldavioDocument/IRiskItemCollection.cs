using System.Collections.Generic;
using System.Collections.Specialized;
using Seldavio.Document.Model.Schema;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Grouping of headers and items of Risk assessment point type
	/// </summary>
	public interface IRiskItemCollection : INotifyCollectionChanged
	{
		/// <summary>
		/// Type of risk assessment points
		/// </summary>
		RiskItemTypeId Type { get; }

		/// <summary>
		/// Risk assessment points
		/// </summary>
		IReadOnlyList<IRiskItem> Items { get; }

		/// <summary>
		/// All headers
		/// </summary>
		IReadOnlyList<IRiskItemHeader> Headers { get; }
	}
}
