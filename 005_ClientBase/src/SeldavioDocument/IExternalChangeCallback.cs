namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Callback for async changes to the editor content
	/// </summary>
	public interface IExternalChangeCallback
	{
		/// <summary>
		/// Data context the callback provides notifications for
		/// </summary>
		object DataContext { get; }

		/// <summary>
		/// Property within data context the callback provides notifications for
		/// </summary>
		string PropertyName { get; }

		/// <summary>
		/// Handle async change event for the specified property
		/// </summary>
		void OnExternalChange(ExternalChange change);
	}
}
