/*
 * Base provider that supplies data metadata and change descriptions for top-level properties of T.
 * A DataId qualifies only when its path is just its leaf and that leaf names a property of T found
 * by reflection. The display name and description come from the property metadata manager. A
 * change to a bool property is described with the boolean helper using only the new value. Any
 * other change goes through the default helper together with the value formatter manager.
 */
using System.Reflection;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.IOC;
using Seldavio.Data.Meta;

namespace Seldavio.Services.Meta;
public abstract class RootPropertyMetaResolverProvider<T> : IDataMetaResolverProvider
{
	private static readonly ILogger logger = Logger.GetLogger<RootPropertyMetaResolverProvider<T>>();
	/// <summary>
	/// Built once per T from the inherited properties and keyed by name. It only limits which
	/// leaves this provider answers for.
	/// </summary>
	private static readonly Dictionary<string, PropertyInfo> properties = ReflectionUtil.GetPropertiesWithInheritance(typeof(T))
		.ToDictionary(x => x.Name, x => x)!;


	public abstract int SortOrder { get; }

	private readonly IC<IDataValueFormatterManager> dataValueFormatterManager;
	private readonly IC<IPropertyMetadataResolverManager> metadataResolver;

	protected RootPropertyMetaResolverProvider(
		IC<IDataValueFormatterManager> dataValueFormatterManager,
		IC<IPropertyMetadataResolverManager> metadataResolver)
	{
		this.dataValueFormatterManager = dataValueFormatterManager;
		this.metadataResolver = metadataResolver;
	}


	ITryResult<IDataDeltaMetadata> IDataMetaResolverProvider.ResolveDelta(DataId dataid, object? previous, object? next)
	{
		// Example: an id whose path equals its leaf "Title" qualifies if T has a Title property. A
		// nested id whose path differs from its leaf fails here, so other providers can answer.
		if (dataid.GetPath() == dataid.Leaf && properties.TryGetValue(dataid.Leaf, out var prop))
		{
			var metaResult = GetMeta(dataid);
			if (metaResult.Success)
			{
				return FormatPropertyDelta(metaResult.Value, prop, previous, next);
			}
			else
			{
				logger.Warning($"Cannot resolve metadata for property {dataid.GetPath()} on {typeof(T).FullName}");
			}
		}

		return TryResult<IDataDeltaMetadata>.Fail;
	}

	protected virtual ITryResult<IDataDeltaMetadata> FormatPropertyDelta(IDataMetadata dataMetadata, PropertyInfo property, object? previous, object? next)
	{
		var manager = dataValueFormatterManager.Instance;

		if (property.PropertyType == typeof(bool))
		{
			// A null or non-bool next value counts as false.
			bool nextBool = next is bool b && b;
			return TryResult<IDataDeltaMetadata>.GetSuccess(
				DataMetaResolverHelper.GetBooleanDeltaMeta(dataMetadata, dataMetadata.Name, nextBool)
			);
		}

		return TryResult<IDataDeltaMetadata>.GetSuccess(
			DataMetaResolverHelper.GetDefaultDeltaMeta(dataMetadata, previous, next, manager)
		);
	}

	private ITryResult<IDataMetadata> GetMeta(DataId dataId)
	{

		var metah = metadataResolver.Instance.ResolveMeta(typeof(T), dataId.Leaf);
		
		if(metah.Success)
		{
			return TryResult<IDataMetadata>.GetSuccess(new DataMetadata(dataId, metah.Value.Name, metah.Value.Description));
		}
		return TryResult<IDataMetadata>.Fail;
	}

	ITryResult<IDataMetadata> IDataMetaResolverProvider.ResolveMeta(DataId dataid)
	{
		if (dataid.GetPath() == dataid.Leaf && properties.ContainsKey(dataid.Leaf))
		{
			return GetMeta(dataid);

		}
		return TryResult<IDataMetadata>.Fail;
	}
}
