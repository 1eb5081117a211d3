/*
 * Gives a form editor its form model, its translator and the access type that applies.
 */
using Seldavio.Data.Contract;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.GenericForms;

namespace Seldavio.UI.Wpf.Controls
{
    public interface IFormEditorController
    {
        IForm Form { get; }
        IUITranslator Translator { get; }
        AccessTypeEnum AccessType { get; }
    }
}
