/*
 * A menu data-context source that always returns the default value of the type.
 */
namespace Seldavio.UI.Wpf.StartPage
{
    public sealed class EmptyMenuDataContextSource<TDataContext> : IMenuDataContextSource<TDataContext>
    {
        TDataContext IMenuDataContextSource<TDataContext>.GetCurrentDataContext() => default;
    }
}
