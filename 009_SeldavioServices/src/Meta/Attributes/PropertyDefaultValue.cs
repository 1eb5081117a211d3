/*
 * Collects default values declared on a type's public properties and caches them per type. A
 * default comes from PropertyDefaultAttribute if present, otherwise from a
 * PropertyDefaultFactoryAttribute. IncludeDefaultValues turns these into DataId keys and wraps an
 * IDataValueMapper with them. When a type declares no defaults, the mapper is returned unchanged.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Seldavio.Services.Meta.Attributes;

public static class PropertyDefaultValueHelper
{
    private static readonly ConcurrentDictionary<Type, IReadOnlyDictionary<string, object?>> defaultsByType = new();

    public static IReadOnlyDictionary<string, object?> GetDefaultsFromAttribute<T>()
        => GetDefaultsFromAttribute(typeof(T));

    public static IReadOnlyDictionary<string, object?> GetDefaultsFromAttribute(Type type)
        => defaultsByType.GetOrAdd(type, t =>
        {
            var result = new Dictionary<string, object?>();
            var properties = t.GetProperties();
            foreach (var property in properties)
            {
                var attr = property.GetCustomAttribute<PropertyDefaultAttribute>(true);
                // A fixed default wins over a factory. A factory is asked only when no fixed
                // default is present.
                object? def = null;
                if (attr != null)
                {
                    def = attr.DefaultValue;
                }
                else
                {
                    var factoryAttr = property.GetCustomAttribute<PropertyDefaultFactoryAttribute>(true);
                    if (factoryAttr != null)
                    {
                        def = factoryAttr.GetDefaultValue(property);
                    }
                }

                // A null default, fixed or from a factory, is not stored. Such a property looks
                // the same as one without a default.
                if (def != null)
                {
                    // An int property declared with a default of 5L fails here, because long is
                    // not assignable to int.
                    if (!property.PropertyType.IsAssignableFrom(def.GetType()))
                    {
                        // Because the factory throws, nothing is cached for the type, and every
                        // later call throws again.
                        throw new Exception($"Incompatible types in default value attributes in {type.FullName}.{property.Name}. Value type is {def.GetType().FullName} while {property.PropertyType.FullName} was expected.");
                    }
                    result[property.Name] = def;
                }

            }

            return result;
        });

    public static IDataValueMapper IncludeDefaultValues<T>(this IDataValueMapper values)
    {
        var defaults = GetDefaultsFromAttribute<T>()
            .ToDictionary(x => DataId.Create(x.Key), x => x.Value, DataIdComparer.Instance);

        // With no defaults there is nothing to add, so the caller's mapper is returned as is.
        if (defaults.Count > 0)
        {
            return new DataValueMapperWithDefaults(defaults, values);
        }
        return values;
    }
}

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class PropertyDefaultAttribute : Attribute
{
    public PropertyDefaultAttribute(object value)
    {
        DefaultValue = value;
    }

    public object DefaultValue { get; }
}

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class PropertyDefaultFactoryAttribute : Attribute
{
    private readonly Type type;
    /// <summary>
    /// Shared by all instances of this attribute. Each factory type is created once, when the first
    /// attribute naming it is constructed.
    /// </summary>
    private static readonly Dictionary<Type, IPropertyDefaultValueFactory> factories = new();

    public PropertyDefaultFactoryAttribute(Type type)
    {
        factories.GetOrAdd(type, () => (IPropertyDefaultValueFactory)type.Create());
        this.type = type;
    }
    /// <summary>
    /// The lookup relies on the constructor having registered the factory for this type.
    /// </summary>
    public object? GetDefaultValue(PropertyInfo property) => factories[type].GetDefaultValue(property);
}
