/*
 * Looks up a property's display name through the metadata manager. When no provider resolves it,
 * the raw property name is returned and marked as not to be translated.
 */
using Seldavio.Toolbox;

namespace Seldavio.Services.Meta;
public static class PropertyMetadataResolverManagerExtensions
{
	public static TString GetNameOrDefault(this IPropertyMetadataResolverManager manager, Type type, string propertyName)
	{
		var result = manager.ResolveMeta(type, propertyName);
		if (result.Success)
		{
			return result.Value.Name;
		}
		return TStringExtensions.DontTranslate(propertyName);

	}

	public static TString GetNameOrDefault<T>(this IPropertyMetadataResolverManager manager, string propertyName)
	{
		return manager.GetNameOrDefault(typeof(T), propertyName);
	}
}
