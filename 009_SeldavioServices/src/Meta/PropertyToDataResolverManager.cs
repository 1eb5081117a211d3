/*
 * Maps a property of an object to a DataId. It asks providers in the order the list holds them,
 * with no sorting, and returns the first success or a failure when none answers.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Services.Meta;
[AutoRegister]
public sealed class PropertyToDataResolverManager : IPropertyToDataResolverManager
{
	private IReadOnlyList<IPropertyToDataResolverProvider> providers;

	public PropertyToDataResolverManager(IReadOnlyList<IPropertyToDataResolverProvider> providers)
	{
		this.providers = providers;
	}

	ITryResult<DataId> IPropertyToDataResolverManager.ResolveDataId(object? instance, string propertyName)
	{
		foreach (var provider in providers)
		{
			var s = provider.ResolveDataId(instance, propertyName);

			if (s.Success)
			{
				return s;
			}
		}
		return TryResult<DataId>.Fail;
	}
}
