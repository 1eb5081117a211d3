/*
 * Treats a null id, and an id whose Id string is null or empty, as the same case.
 */
using Seldavio.Data.Contract;

namespace Seldavio.UI.Wpf
{
    public static class ImmutableDataIdExtensions
    {
        public static bool IsNullOrEmpty(this ImmutableDataId? id) => id == null || string.IsNullOrEmpty(id.Id);
    }
}
