/*
 * Equality comparer that treats two groups as equal when Key and SortOrder match, ignoring
 * GroupName. It is shared through the single Instance.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Services.Meta;
public sealed class PropertyGroupMetaComparer : EqualityComparerBase<PropertyGroupMeta>
{
	private PropertyGroupMetaComparer() : base(null)
	{
	}

	protected override bool AreNonNullEqual(PropertyGroupMeta x, PropertyGroupMeta y)
	{
		return x.Key == y.Key && x.SortOrder == y.SortOrder;
	}

	protected override int GetNonNullHashCode(PropertyGroupMeta obj)
	{
		// The hash uses the same two fields as equality, so equal groups hash alike.
		return obj.Key.GetHashCode() + obj.SortOrder;
	}

	public static PropertyGroupMetaComparer Instance = new PropertyGroupMetaComparer();
}
