/*
 * Compares ApplicationMenuContextId values by their ContextId strings alone, using ordinal string
 * equality; a null ContextId hashes to 0, and the private constructor leaves Instance as the only
 * object.
 */
using Seldavio.Toolbox.Objects;

namespace Seldavio.UI.Wpf.UserFunctions;

public sealed class ApplicationMenuContextIdComparer : EqualityComparerBase<ApplicationMenuContextId>
{
	public static readonly ApplicationMenuContextIdComparer Instance = new();
	private ApplicationMenuContextIdComparer() : base(null) { }
	protected override bool AreNonNullEqual(ApplicationMenuContextId x, ApplicationMenuContextId y)
	{
		return x.ContextId == y.ContextId;
	}

	protected override int GetNonNullHashCode(ApplicationMenuContextId obj)
	{
		return obj.ContextId?.GetHashCode() ?? 0;
	}
}
