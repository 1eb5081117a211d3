/*
 * Resolves a property name on an object to a DataId. The generic base answers only for instances
 * of T and hands off to the static helper. The helper first asks the instance itself, then maps
 * the name through the instance's Mapper to a full data path, and treats an empty id from either
 * step as no answer.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.RuntimeCompiling;

namespace Seldavio.Services.Meta;

public abstract class PropertyAccessInstanceLeafToDataIdResolverBase<T> : IPropertyToDataResolverProvider
{
	ITryResult<DataId> IPropertyToDataResolverProvider.ResolveDataId(object? instance, string propertyName)
	{
		if (instance is T)
		{
			return PropertyAccessInstanceLeafToData.ResolveDataId(instance!, propertyName);
		}
		return TryResult<DataId>.Fail;
	}
}

public static class PropertyAccessInstanceLeafToData
{

	public static ITryResult<DataId> ResolveDataId(object instance, string propertyName)
	{
		if (instance is IPropertyToDataIdMapper mapper1)
		{
			var result = mapper1.GetDataId(propertyName);

			if (!result.IsNullOrEmpty())
			{
				return TryResult<DataId>.GetSuccess(result);
			}
		}
		// Also reached when the first mapper returned an empty id, so an object implementing both
		// interfaces gets a second try.
		if (instance is IPropertyAccessInstance mapper)
		{
			var result = mapper.Mapper.GetFullDataPath(DataId.Create(propertyName));

			if (!result.IsNullOrEmpty())
			{
				return TryResult<DataId>.GetSuccess(result);
			}
		}
		return TryResult<DataId>.Fail;
	}
}
