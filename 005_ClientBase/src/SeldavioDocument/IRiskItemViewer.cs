using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Navigate to and focus on a specific risk item
	/// </summary>
	public interface IRiskItemViewer
	{
		/// <summary>
		/// Get a deferred object telling when the navigation succeeds or fails
		/// </summary>
		IDeferred<OperationResult> NavigateToRiskItem(SchemaRiskItemId schemaRiskItemId);
	}
}
