using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Callback that receives information on changes made by peers in a sharing session
	/// </summary>
	public interface ISharingInformationCallback
	{
		/// <summary>
		/// Notification that peer has made a change to the specified property
		/// </summary>
		void PropertyUpdated(IDataValueDelta propertyPath, string username);
	}
}
