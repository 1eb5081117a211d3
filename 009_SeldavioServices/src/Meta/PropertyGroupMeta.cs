/*
 * Describes a property group by key, sort order and display name.
 */
using Seldavio.Data.Meta;
using Seldavio.Toolbox;

namespace Seldavio.Services.Meta;

public sealed record PropertyGroupMeta(
	string Key,
	int SortOrder,
	TString GroupName
)
{
	/// <summary>
	/// Empty sorts last through int.MaxValue. IsNullOrEmpty treats any group with a null or empty
	/// Key as empty, not just this instance.
	/// </summary>
	public static readonly PropertyGroupMeta Empty = new PropertyGroupMeta(string.Empty, int.MaxValue, TString.Empty);
}

public static class PropertyGroupMetaExtensions
{
	public static bool IsNullOrEmpty(this PropertyGroupMeta? meta)
	{
		return meta == default || string.IsNullOrEmpty(meta.Key);
	}
}
