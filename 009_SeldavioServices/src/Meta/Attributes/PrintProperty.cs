/*
 * Marks properties to be printed, with a flag for whether an empty value is still printed. The
 * helper lists the marked properties of a type, including inherited ones, and caches that list per
 * type.
 */
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Seldavio.Services.Meta.Attributes;

public class PrintPropertyAttribute : Attribute
{
    public PrintPropertyAttribute(bool printWhenEmpty = true) => PrintWhenEmpty = printWhenEmpty;

    public bool PrintWhenEmpty { get; }
}

public sealed record PrintPropertyInfo(PropertyInfo Property, bool PrintWhenEmpty);

public static class PrintPropertyAttributeHelper
{
    private static readonly Dictionary<Type, IReadOnlyList<PrintPropertyInfo>> knownTypes = new();

    public static IReadOnlyList<PrintPropertyInfo> GetPrintProperties(Type type)
    {
        // A plain Dictionary is used, so the lock covers both the lookup and the building of a new
        // list. This way each type is scanned once.
        lock (knownTypes)
        {
            return knownTypes.GetOrAdd(type, () =>
                ReflectionUtil.GetPropertiesWithInheritance(type)
                    .Select(x =>
                {
                    var attr = x.GetCustomAttribute<PrintPropertyAttribute>();
                    // Properties without the attribute map to null and are dropped by the Where
                    // below.
                    return attr != null ? new PrintPropertyInfo(x, attr.PrintWhenEmpty) : null!;
                })
                .Where(x => x != null!)
                .EnsureList());
        }
    }
}
