/*
 * Immutable record bundling a form, a translator and an access type for an editor.
 */
using Seldavio.Data.Contract;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.GenericForms;

namespace Seldavio.UI.Wpf.Controls;

public sealed record FormEditorController(IForm Form, IUITranslator Translator, AccessTypeEnum AccessType) : IFormEditorController;
