/*
 * Hands a menu its current data context. The interface is covariant in the context type.
 */
namespace Seldavio.UI.Wpf.StartPage
{
    public interface IMenuDataContextSource<out TDataContext>
    {
        TDataContext GetCurrentDataContext();
    }
}
