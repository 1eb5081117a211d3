/*
 * Display metadata for one property. GetFallback turns the raw property name into a translatable
 * name with no description, sorted last in the empty group.
 */
using Seldavio.Toolbox;

namespace Seldavio.Services.Meta;
public sealed record PropertyMetadata(
	string PropertyName,
	TString Name,
	TString Description,
	int SortOrder,
	PropertyGroupMeta GroupMeta
) : IPropertyMetadata
{
	public static PropertyMetadata GetFallback(string propertyName)
	{
		return new PropertyMetadata(propertyName, propertyName.ToTranslatable(), TString.Empty, int.MaxValue, PropertyGroupMeta.Empty);
	}
}
