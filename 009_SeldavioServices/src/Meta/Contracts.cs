using System.Reflection;
using Seldavio.Toolbox;

namespace Seldavio.Services.Meta;

public interface IPropertyMetadata
{
    string PropertyName { get; }
    TString Name { get; }
    TString Description { get; }
    int SortOrder { get; }
    PropertyGroupMeta GroupMeta { get; }
}

/// <summary>
/// Resolves metadata for a type and property. The providers below carry a SortOrder and return try
/// results, so any one of them can decline.
/// </summary>
public interface IPropertyMetadataResolverManager
{
    ITryResult<IPropertyMetadata> ResolveMeta(Type type, string propertyName);
}

public interface IPropertyMetadataResolverProvider
{
    int SortOrder { get; }

    ITryResult<IPropertyMetadata> ResolveMeta(Type type, string propertyName);
}

public interface IPropertyToDataResolverManager
{
    ITryResult<DataId> ResolveDataId(object? instance, string propertyName);
}

public interface IPropertyToDataResolverProvider
{
    ITryResult<DataId> ResolveDataId(object? instance, string propertyName);
}

public interface IDataValueFormatterManager
{
    /// <summary>
    /// Returns a plain TString. Unlike a provider, it has no failure case in its signature.
    /// </summary>
    TString FormatValue(DataValue value);
}

public interface IDataValueFormatterProvider
{
    int SortOrder { get; }

    ITryResult<TString> FormatValue(DataValue value);
}

public interface IPropertyDefaultValueFactory
{
    object? GetDefaultValue(PropertyInfo property);
}
