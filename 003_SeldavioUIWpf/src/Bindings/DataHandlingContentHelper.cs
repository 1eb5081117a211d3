/*
 * Decides whether a WPF element is an editable control bound to exactly one property. If it is,
 * the helper resolves that binding to a DataId through PropertyAccessInstanceLeafToData.
 */
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.Bindings;

public static class DataHandlingContentHelper
{
    private static readonly ILogger logger =
        Logger.GetLogger("DataHandlingContentHelper");

    /// <summary>
    /// Returns true only when the element has a DataContext, is an editor type, has exactly one
    /// binding property and resolution succeeds. Every other path sets id to DataId.Empty and
    /// returns false.
    /// </summary>
    public static bool TryBindToId(
        this FrameworkElement element,
        out DataId id
        )
    {
        if (element.DataContext is not null && IsEditorType(element))
        {
            var bindingProperties = element.GetBindingProperties();
            if (bindingProperties.Count == 1)
            {
                var binding = bindingProperties[0];
                // The binding's resolved source is preferred, and the element's DataContext is
                // used when that source is null.
                var result = PropertyAccessInstanceLeafToData
                    .ResolveDataId(
                        binding.ResolvedSource ?? element.DataContext,
                        binding.PropertyName
                        );

                if (result.Success)
                {
                    id = result.Value;
                    return true;
                }
            }
            else if (bindingProperties.Count > 0)
            {
                // With several bindings the target is ambiguous, so nothing is resolved and the
                // case is only logged at debug level.
                logger.Debug(
                    "Strange, this control binds to more than one property: "
                    + string.Join(", ", bindingProperties.Select(x => x.PropertyName))
                    );
            }
        }

        id = DataId.Empty;
        return false;
    }

    private static bool IsEditorType(FrameworkElement source)
    {
        // A TextBox counts only when it is not read-only. CheckBox, RadioButton and ComboBox count
        // regardless of their state.
        return source is TextBox textBox
            ? !textBox.IsReadOnly
            : source is CheckBox or RadioButton or ComboBox;
    }
}
