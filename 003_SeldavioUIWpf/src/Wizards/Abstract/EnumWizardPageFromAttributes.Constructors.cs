/*
 * Holds the constructors of two wizard page types. The enum page turns the per-value attribute
 * details into one option for each visible value. Only values that are visible and neither default
 * nor disabled can be picked. The chosen value is read and written through reflection on one
 * property of the data object. Reset writes the value marked as default, or default(T) if no value
 * is marked. The Options page passes its texts, icon, data and flags to its base, and keeps the
 * property containers, the data and the optional allowNext check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;

namespace Seldavio.UI.Wpf.Wizards.Abstract;

// The constructors of the pages that EnumWizardPageFromAttributes.cs builds.
public partial class EnumWizardPageFromAttributes<T, TData>
{
    /// <summary>
    /// A page with one option for each visible value of <typeparamref name="T"/>; the choice is kept in
    /// <paramref name="dataProperty"/> of <paramref name="data"/>. The value marked as default means "not chosen".
    /// </summary>
    public EnumWizardPageFromAttributes(
        IIconManager iconManager,
        TData data,
        PropertyInfo dataProperty,
        string title,
        string description,
        IconEnum icon,
        bool includeRisk,
        bool includeNotes,
        bool resetWizardData,
        Func<T, NextWizardStep>? nextStep)
        : base(
            title.ToTranslatable(),
            description.ToTranslatable(),
            iconManager.GetIcon(EnumeratedIcons.GetIconId(icon)),
            details.Values.Where(x => x.Attr.IsVisible).Select(x => new WizardOption(x.Value.ToString(), x.Details)).ToArray(),
            details.Values.Where(x => x.Attr.IsVisible && !x.Attr.IsDefault && !x.Attr.IsDisabled).Select(x => x.Value).ToArray(),
            dataProperty,
            () => (T)dataProperty.GetValue(data)!,
            x => dataProperty.SetValue(data, x),
            () => dataProperty.SetValue(data, details.Values.FirstOrDefault(x => x.Attr.IsDefault)?.Value ?? default(T)),
            includeRisk,
            includeNotes,
            resetWizardData,
            nextStep)
    {
        // The base-call lambdas already capture data, and the field also keeps it for this class.
        this.data = data;
    }
}

public abstract partial class MultiOptionBooleanWizardPageFromAttributes<T>
{
    private sealed partial class Options
    {
        /// <summary>
        /// The icon is looked up once here, through the icon manager, from the icon enum's id.
        /// </summary>
        public Options(
            IIconManager iconManager,
            TString title,
            TString description,
            IconEnum icon,
            bool includeNotes,
            bool includeRisk,
            IReadOnlyList<PropertyContainer> properties,
            T data,
            Func<T, OperationResult>? allowNext)
            : base(title, description, iconManager.GetIcon(EnumeratedIcons.GetIconId(icon)), data, includeNotes, includeRisk)
        {
            this.properties = properties;
            this.data = data;
            this.allowNext = allowNext;
        }
    }
}
