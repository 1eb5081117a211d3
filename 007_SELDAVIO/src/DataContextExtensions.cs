/*
 * Typed access to a FrameworkElement's DataContext that returns false and default, instead of
 * throwing, when it is null or of another type.
 */
using System.Windows;
using Seldavio.Toolbox;

namespace Seldavio
{
    /// <summary>
    /// Hämtar ett elements DataContext som en viss typ.
    /// </summary>
    public static class DataContextExtensions
    {
        public static bool TryGetDataContext<T>(this FrameworkElement element, out T value)
        {
            if (element.DataContext is T dataContext)
            {
                value = dataContext;
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Succeeds only when the DataContext itself implements IObservableCollection&lt;T&gt;.
        /// </summary>
        public static bool TryGetCollectionDataContext<T>(this FrameworkElement element, out IObservableCollection<T> rows)
            => element.TryGetDataContext(out rows);
    }
}
