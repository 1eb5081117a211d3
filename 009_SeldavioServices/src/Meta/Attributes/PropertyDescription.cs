/*
 * Attaches a translatable description to a property. The concrete attribute turns a plain string
 * into a TString, and the abstract base stores it for the metadata resolver.
 */
namespace Seldavio.Services.Meta.Attributes;

using System;
using Toolbox;

public class PropertyDescriptionAttribute : PropertyDescriptionAttributeBase
{
    public PropertyDescriptionAttribute(string description) : base(description.ToTranslatable())
    { }
}

/// <summary>
/// AttributeUsage is itself inherited, so subclasses are also limited to properties and to one per
/// property.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public abstract class PropertyDescriptionAttributeBase : Attribute
{
    protected PropertyDescriptionAttributeBase(TString description)
    {
        Description = description;
    }

    public TString Description { get; }
}
