/*
 * Treats a null id, or one with an empty ProviderId, as empty.
 */
namespace Seldavio.UI.Wpf.UserFunctions;

public static class MenuGroupIdExtensions
{
	public static bool IsNullOrEmpty(this MenuGroupId id)
	{
		return id == null || string.IsNullOrEmpty(id.ProviderId);
	}
}
