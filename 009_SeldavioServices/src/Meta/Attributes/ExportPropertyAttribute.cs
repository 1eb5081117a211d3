using System;
using System.Reflection;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Services.Meta.Attributes;
/// <summary>
/// Used to determine which property should be exported when data is being exported
/// </summary>
public class ExportPropertyAttribute : Attribute
{
	public const double DEFAULT_WIDTH = 30;


	/// <summary>
	/// Used to determine which property should be exported when data is being exported
	/// </summary>
	/// <param name="width">Width in pixels</param>
	public ExportPropertyAttribute(int ordinal, double width)
	{
		Width = width;
		Ordinal = ordinal;
	}

	/// <summary>
	/// Used to determine which property should be exported when data is being exported
	/// </summary>
	public ExportPropertyAttribute() : this(0, DEFAULT_WIDTH)
	{
	}

	/// <summary>
	/// Used to determine which property should be exported when data is being exported
	/// </summary>
	public ExportPropertyAttribute(int ordinal) : this(ordinal, DEFAULT_WIDTH)
	{
	}

	/// <summary>
	/// Width in pixels
	/// </summary>
	public double Width { get; }

	/// <summary>
	/// In what order will be exported
	/// </summary>
	public int Ordinal { get; }
}

public static class ExportPropertyHelper
{
	public sealed record ExportProperty(PropertyInfo Property, double Width, TString Name, int Ordinal);

	private static readonly Dictionary<Type, IReadOnlyList<ExportProperty>> knownTypes = new Dictionary<Type, IReadOnlyList<ExportProperty>>();

	/// <summary>
	/// Results are cached per type on the first call, so the resolver passed on later calls for the
	/// same T is never consulted. Properties without the attribute are left out, and the list keeps
	/// reflection order, not Ordinal order.
	/// </summary>
	public static IReadOnlyList<ExportProperty> GetExportProperties<T>(IPropertyMetadataResolverManager propertyMetadataResolver)
	{
		return knownTypes.GetOrAdd(typeof(T), () =>
		{
			var type = typeof(T);
			var r = new List<ExportProperty>();
			foreach (var prop in ReflectionUtil.GetPropertiesWithInheritance(type))
			{
				var att = prop.GetCustomAttribute<ExportPropertyAttribute>();

				if (att != null)
				{
					// The resolved metadata name is used when a provider supplies one. Otherwise
					// the raw property name is used, marked as not to be translated.
					var name = propertyMetadataResolver.ResolveMeta(type, prop.Name).GetValueOrDefault(() => null)?.Name ?? prop.Name.DontTranslate();

					r.Add(new ExportProperty(prop, att.Width, name, att.Ordinal));
				}
			}
			return r;
		});
	}
}
