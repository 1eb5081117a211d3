/*
 * Walks a WPF visual tree and reports whether any data binding that has validation rules currently
 * has an error, refreshing each such binding first. The dependency properties of each element type
 * are found once by reflection and kept in a static per-type cache shared by all calls. IsValid
 * checks the element's own bindings, then recurses into every visual child without stopping early,
 * so every binding in the tree is refreshed even after the first error is found.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio;

[Remove("Jag tror att vi kan ta bort detta (jag har ingen aning om vad det är för något).\r\n            Jag har testat att kommentera bort hela klassen och saker verkar funka som det ska.\r\n            Men, det kanske finns någon xaml-magi som jag inte förstår här...")]
public static class Validator
{
    /// <summary>
    /// Filled lazily by GetDPs; each type is reflected over at most once and reused by later
    /// IsValid calls.
    /// </summary>
    private static Dictionary<Type, List<DependencyProperty>> PropertiesReflectionChace =
        new Dictionary<Type, List<DependencyProperty>>();

    private static List<DependencyProperty> GetDPs(Type t)
    {
        if (PropertiesReflectionChace.ContainsKey(t))
            return PropertiesReflectionChace[t];

        // FlattenHierarchy includes public static fields declared on base classes, so inherited
        // dependency properties such as those of FrameworkElement are found too.
        var fields =
            t.GetFields(BindingFlags.Public
                        | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty);

        List<DependencyProperty> dependencyProperties = new List<DependencyProperty>();

        foreach (FieldInfo fi in fields)
        {
            if (fi.FieldType == typeof(DependencyProperty))
            {
                dependencyProperties.Add((DependencyProperty)fi.GetValue(null));
            }
        }

        PropertiesReflectionChace.Add(t, dependencyProperties);
        return dependencyProperties;
    }

    public static bool IsValid(DependencyObject parent)
    {
        bool valid = true;

        var dps = GetDPs(parent.GetType());
        foreach (DependencyProperty dp in dps)
        {
            if (BindingOperations.IsDataBound(parent, dp))
            {
                Binding binding = BindingOperations.GetBinding(parent, dp);
                if (binding != null && binding.ValidationRules.Count > 0)
                {
                    BindingExpression expression = BindingOperations.GetBindingExpression(parent, dp);
                    // One-way and one-time bindings are re-read from the source, while all other
                    // modes push the target value to the source, which runs the validation rules.
                    switch (binding.Mode)
                    {
                        case BindingMode.OneTime:
                        case BindingMode.OneWay:
                            expression.UpdateTarget();
                            break;

                        default:
                            expression.UpdateSource();
                            break;
                    }

                    if (expression.HasError)
                        valid = false;
                }
            }
        }

        // The child count is re-read each iteration, and recursion visits the whole subtree depth
        // first.
        for (int i = 0; i != VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            if (!IsValid(VisualTreeHelper.GetChild(parent, i)))
            {
                valid = false;
            }
        }

        return valid;
    }
}
