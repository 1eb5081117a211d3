/*
 * Resolves display metadata for a property from its attributes. A property gets metadata only if
 * it carries a name attribute. The grouping and description attributes add optional parts. Results
 * are built once per type and cached in a concurrent dictionary. ResolveMeta searches the type
 * itself first, then each interface it implements, and returns the first match.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Seldavio.Services.Meta.Attributes;

[AutoRegister]
public sealed class PropertyMetadataFromAttributeResolver : IPropertyMetadataResolverProvider
{
    private readonly ConcurrentDictionary<Type, IReadOnlyDictionary<string, IPropertyMetadata>> metaByTypeAndPropertyName = new();

    /// <summary>
    /// int.MinValue is the lowest value this sort order can take.
    /// </summary>
    int IPropertyMetadataResolverProvider.SortOrder => int.MinValue;

    private IReadOnlyDictionary<string, IPropertyMetadata> GetMetaByProperty(Type type)
        => metaByTypeAndPropertyName.GetOrAdd(type, t =>
        {
            var result = new Dictionary<string, IPropertyMetadata>();
            var properties = type.GetProperties();
            foreach (var property in properties)
            {
                if (property.GetCustomAttribute<PropertyNameAttributeBase>() is { } nameAttr)
                {
                    // The group name serves both as the group's identifier and, through
                    // ToTranslatable, as its display text.
                    var group = property.GetCustomAttribute<PropertyGroupingAttribute>() is { } x
                        ? new PropertyGroupMeta(x.GroupName, x.SortOrder, x.GroupName.ToTranslatable())
                        : PropertyGroupMeta.Empty;

                    var descriptionFromAttribute = property.GetCustomAttribute<PropertyDescriptionAttributeBase>();

                    // A property without a description gets TString.Empty instead of null.
                    result[property.Name] = new PropertyMetadata(property.Name, nameAttr.Name, descriptionFromAttribute?.Description ?? TString.Empty, nameAttr.SortOrder, group);
                }

            }

            return result;
        });

    ITryResult<IPropertyMetadata> IPropertyMetadataResolverProvider.ResolveMeta(Type type, string propertyName)
    {
        // Attributes on interface properties are not inherited by implementing classes, so each
        // interface is searched too. A match on the type itself wins.
        foreach (var t in type.GetInterfaces().Prepend(type))
        {
            if (GetMetaByProperty(t).TryGetValue(propertyName, out var m))
            {
                return TryResult<IPropertyMetadata>.GetSuccess(m);
            }
        }
        // Failing here, rather than throwing, means no attribute-based metadata exists for that
        // property.
        return TryResult<IPropertyMetadata>.Fail;
    }
}

/// <summary>
/// Accepts a plain string, and the sort order defaults to 0 when none is given.
/// </summary>
public class PropertyNameAttribute : PropertyNameAttributeBase
{
    public PropertyNameAttribute(string name, int sortOrder = 0) : base(name.ToTranslatable(), sortOrder)
    { }
}

/// <summary>
/// Read only for properties that also carry a name attribute. On its own it adds nothing.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class PropertyGroupingAttribute : Attribute
{
    public PropertyGroupingAttribute(string groupname, int sortOrder)
    {
        GroupName = groupname;
        SortOrder = sortOrder;
    }

    public string GroupName { get; }

    public int SortOrder { get; }
}
