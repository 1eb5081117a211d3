/*
 * Supplies a menu data context that never changes: every GetCurrentDataContext call returns the
 * value given to the constructor.
 */
namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Used when data context is readonly
    /// </summary>
    public sealed class StaticMenuDataContextSource<TDataContext> : IMenuDataContextSource<TDataContext>
    {
        private readonly TDataContext context;

        public StaticMenuDataContextSource(TDataContext context)
        {
            this.context = context;
        }

        TDataContext IMenuDataContextSource<TDataContext>.GetCurrentDataContext()
        {
            return context;
        }
    }
}
