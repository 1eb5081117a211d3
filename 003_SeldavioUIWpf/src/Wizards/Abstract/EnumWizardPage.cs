/*
 * Presents one enum-typed answer as a single-option wizard page, reading and writing it only
 * through the getter, setter and reset delegates given to the constructor. The host receives the
 * selection as the current value's member name and pushes selections back through SetOptions. Next
 * passes only when the current value is one of the parseable values. The next step is computed
 * from the current value when a step function was supplied. The two attributes mark enum fields
 * with display text and flags.
 */
using Seldavio.Document.Model.Wizard;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf.Imaging;
using System.Reflection;
using System.Windows;

namespace Seldavio.UI.Wpf.Wizards.Abstract;

public class EnumWizardPage<T>
    :
    IWizardPage,
    IWizardPageState,
    IWizardPageContent,
    IWizardProviderPage
    where T : struct, Enum
{
    bool IncludeMachineryDirective;
    bool AllowNotes;
    bool resetWizardData;
    PropertyInfo? mappedProperty;
    IReadOnlyList<T> ParseableValues;
    Func<T>? getValue;
    Action<T>? setValue;
    Action? resetValue;
    Func<T, NextWizardStep>? DetermineNextStep;
    IReadOnlyList<WizardOption> availableOptions;

    protected EnumWizardPage(
        TString title,
        TString description,
        IIcon icon,
        IReadOnlyList<WizardOption> availableOptions,
        IReadOnlyList<T> parseableValues,
        PropertyInfo? mappedProperty,
        Func<T> getValue,
        Action<T> setValue,
        Action resetValue,
        bool includeMachineryDirective,
        bool allowNotes,
        bool resetWizardData,
        Func<T, NextWizardStep>? determineNextStep)
    {
        Title = title;
        Description = description;
        Icon = icon;
        this.availableOptions = availableOptions;
        ParseableValues = parseableValues;
        this.mappedProperty = mappedProperty;
        this.getValue = getValue;
        this.setValue = setValue;
        this.resetValue = resetValue;
        IncludeMachineryDirective = includeMachineryDirective;
        AllowNotes = allowNotes;
        this.resetWizardData = resetWizardData;
        DetermineNextStep = determineNextStep;
    }

    public TString Title { get; }
    public TString Description { get; }
    public IIcon Icon { get; }
    IWizardPageContent IWizardPage.Content => this;
    FrameworkElement? IWizardPageContent.CustomLayout => null;
    IWizardPageState IWizardPage.State => this;
    /// <summary>
    /// Always a one-element list holding the current value's member name, even when that value is
    /// not in ParseableValues.
    /// </summary>
    IReadOnlyList<string> IWizardPageState.SelectedOptions =>
        new[] { getValue!().ToString() };
    public virtual IWizardData? WizardData => null;
    WizardPageTypeEnum IWizardPageContent.PageType =>
        WizardPageTypeEnum.SingleOption;
    IReadOnlyList<WizardOption> IWizardPageContent.AvailableOptions => availableOptions;
    bool IWizardPageContent.IncludeNotes => AllowNotes;
    bool IWizardPageContent.IncludeRisk => IncludeMachineryDirective;
    IWizardPage IWizardProviderPage.Page => this;
    TString IWizardPageContent.SummaryText => TString.Empty;
    /// <summary>
    /// Evaluated on every read from the current value, so changing the answer can redirect the
    /// wizard; with no step function the page always leads to the next page.
    /// </summary>
    NextWizardStep IWizardProviderPage.NextStepType =>
        DetermineNextStep is null
        ? NextWizardStep.Next
        : DetermineNextStep(getValue!());

    public PropertyInfo? MappedProperty => mappedProperty;
    public bool ResetWizardData => resetWizardData;

    OperationResult IWizardProviderPage.Next()
    {
        if (IsValid() == false)
        {
            return OperationResult.GetFail(
                "Du måste välja ett alternativ för att gå vidare¤".DontTranslate()
            );
        }

        return OperationResult.Success;
    }

    /// <summary>
    /// Validity is only membership of the current value in ParseableValues; AvailableOptions is not
    /// consulted.
    /// </summary>
    bool IsValid() =>
        ParseableValues.Contains(getValue!());

    void IWizardPageState.SetOptions(IReadOnlyList<string> options)
    {
        // A null or empty selection clears the answer through the reset delegate instead of
        // parsing.
        if (options.IsNullOrEmpty())
        {
            resetValue!();

            return;
        }
        // Only the first entry is used; any further entries are ignored.
        var x = options[0];

        // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "7" becomes
        // (T)7 even with no such member, which IsValid then rejects unless it is listed; text that
        // does not parse throws rather than returning a failure.
        if (!Enum.TryParse<T>(x, out var result))
        {
            throw new Exception("Cannot parse");
        }

        setValue!(result);
    }
}

/// <summary>
/// Marks the default enum field: empty title and description, isDefault set and the option hidden.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class WizardEnumDefaultAttribute
    : WizardEnumValueAttribute
{
    public WizardEnumDefaultAttribute()
        : base("", "", true, false)
    {
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class WizardEnumValueAttribute : Attribute
{
    /// <summary>
    /// Title and description become translatable text when the attribute is constructed;
    /// groupHeader is kept as a raw key.
    /// </summary>
    public WizardEnumValueAttribute(
        string title,
        string description = "",
        bool isDefault = false,
        bool visible = true,
        string? groupHeader = null,
        bool disabled = false
    )
    {
        Text = title.ToTranslatable();
        Description = description.ToTranslatable();
        IsDefault = isDefault;
        IsVisible = visible;
        GroupKey = groupHeader;
        IsDisabled = disabled;
    }

    public TString Text { get; }
    public TString Description { get; }
    public bool IsDefault { get; }
    public bool IsVisible { get; }
    public bool IsDisabled { get; }
    public string? GroupKey { get; }
}
