/*
 * Walks the children of an element to collect or restore saved UI state. Each child implementing
 * IControlWithUIState is handled as a whole, and its descendants are not visited. Any other child
 * is searched one level deeper.
 */
using System.Windows;

namespace Seldavio.UI.Wpf.Controls;

public static class ControlWithUIStateExtensions
{
    public static IReadOnlyList<ControlUIState> GetChildUIState(this FrameworkElement element)
    {
        List<ControlUIState> result = new();
        LoadChildUIStateRecursive(element, result, 0);
        return result;
    }

    private static void LoadChildUIStateRecursive(FrameworkElement element, List<ControlUIState> target, int stack)
    {
        // The counter grows by one per nested level, so descending into an element more than 101
        // levels below the root throws rather than recursing further.
        if (stack > 100)
        {
            throw new Exception("Eternal loop?");
        }
        foreach (FrameworkElement child in element.GetChildren())
        {
            if (child is IControlWithUIState controlWithState)
            {
                target.AddRange(controlWithState.GetControlUIState());
            }
            else
            {
                LoadChildUIStateRecursive(child, target, stack + 1);
            }
        }
    }

    public static void RestoreStateToChildren(this FrameworkElement element, IControlUIStateContainer stateContainer)
        => RestoreStateToChildrenRecursive(element, stateContainer, 0);

    private static void RestoreStateToChildrenRecursive(FrameworkElement element, IControlUIStateContainer stateContainer, int stack)
    {
        if (stack > 100)
        {
            throw new Exception("Eternal loop?");
        }
        foreach (FrameworkElement child in element.GetChildren())
        {
            if (child is IControlWithUIState controlWithState)
            {
                // The container is passed whole, so each control looks up its own keys.
                controlWithState.RestoreState(stateContainer);
            }
            else
            {
                RestoreStateToChildrenRecursive(child, stateContainer, stack + 1);
            }
        }
    }
}
