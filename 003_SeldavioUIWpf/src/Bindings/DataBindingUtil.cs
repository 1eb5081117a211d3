using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Seldavio.UI.Wpf.Bindings;

public static class DataBindingUtil
{
    /// <summary>
    /// This only handles textboxes and even then only those with a focus
    /// </summary>
    public static void TriggerDataBindingUpdate(this DependencyObject parent)
    {
        if (FocusManager.GetFocusedElement(parent) is TextBox textBox)
        {
            // Clearing focus and restoring it makes the focused text box push its pending text to
            // the binding source.
            FocusManager.SetFocusedElement(parent, null);
            FocusManager.SetFocusedElement(parent, textBox);
        }
    }
}
