/*
 * Abstract base for property-name attributes, holding a translatable display name and a sort order
 * that the attribute metadata resolver reads.
 */
using Seldavio.Toolbox;
using System;

namespace Seldavio.Services.Meta.Attributes;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public abstract class PropertyNameAttributeBase : Attribute
{
    protected PropertyNameAttributeBase(TString name, int sortOrder)
    {
        Name = name;
        SortOrder = sortOrder;
    }

    public TString Name { get; }
    public int SortOrder { get; }
}
