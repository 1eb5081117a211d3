/*
 * A singleton factory that builds a form editor control from its controller.
 */
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Controls
{
    [SingletonService]
    public interface IFormEditorControlFactory
    {
        IFormEditorControl GetFormEditorControl(IFormEditorController controller);
    }
}
