using System.Collections.Generic;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Parse risk assessment points from a data value mapper and schema
	/// </summary>
	[SingletonService]
	public interface IRiskItemCollectionFactory
	{
		/// <summary>
		/// Get risk item collections
		/// </summary>
		IReadOnlyList<IRiskItemCollection> GetRiskItemCollections(IDataValueMapperEx valueMapper, IRiskItemsSchema schema);
	}
}
