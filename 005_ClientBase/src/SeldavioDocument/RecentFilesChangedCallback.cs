namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// An object should implement this interface to be notified of recent file updates
	/// </summary>
	public interface IRecentFilesChangedCallback
	{
		/// <summary>
		/// Carries no arguments, so the implementer is not told which entries changed.
		/// </summary>
		void OnRecentFilesChanged();
	}
}
