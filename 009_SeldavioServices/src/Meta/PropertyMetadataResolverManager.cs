/*
 * Resolves display metadata for a property of a type. It asks the providers in ascending
 * SortOrder, sorting again on each call, and returns the first success, or a failure when none
 * answers.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Services.Meta;
[AutoRegister]
public sealed class PropertyMetadataResolverManager : IPropertyMetadataResolverManager
{
	private IReadOnlyList<IPropertyMetadataResolverProvider> providers;

	public PropertyMetadataResolverManager(IReadOnlyList<IPropertyMetadataResolverProvider> providers)
	{
		this.providers = providers;
	}

	ITryResult<IPropertyMetadata> IPropertyMetadataResolverManager.ResolveMeta(Type type, string propertyName)
	{
		foreach (var provider in providers.OrderBy(x => x.SortOrder))
		{
			var s = provider.ResolveMeta(type, propertyName);

			if (s.Success)
			{
				return s;
			}
		}
		return TryResult<IPropertyMetadata>.Fail;
	}
}
