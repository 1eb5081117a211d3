/*
 * Builds wizard pages from reflection metadata on enums and on the properties of wizard data,
 * behind page providers that a wizard asks for pages. Each provider's TryGetPage first checks the
 * abstract IsVisible. Only then does it create a fresh page bound to the caller's data object, so
 * the page reads and writes that object directly. Reflection results, such as enum value
 * attributes and writable bool properties, are cached in static dictionaries built once per closed
 * generic type. The single-enum provider picks its enum type at run time from a named property and
 * closes a generic factory over it, while the documentation provider asks a subclass for a layout
 * on each request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Seldavio.Document.Model;
using Seldavio.Document.Model.Wizard;
using Seldavio.Globalization;
using Seldavio.Services;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;

namespace Seldavio.UI.Wpf.Wizards.Abstract;

public partial class EnumWizardPageFromAttributes<T, TData> : EnumWizardPage<T>
    where T : struct, Enum
    where TData : IWizardData
{
    /// <summary>
    /// Pairs one enum value with its attribute and the option details derived from that attribute.
    /// </summary>
    private sealed record Container(
        T Value,
        WizardEnumValueAttribute Attr,
        WizardOptionDetails Details
    );

    /// <summary>
    /// Built once per closed &lt;T, TData&gt; pair, since static fields of a generic class exist
    /// per constructed type. Each value's attribute is read, with inherit set, from the enum field
    /// whose name is the value's ToString. Every value is expected to carry
    /// WizardEnumValueAttribute, because attr.Text is read without a null check, and an exception
    /// here surfaces as a TypeInitializationException on first use of the type.
    /// </summary>
    private static readonly IReadOnlyDictionary<T, Container> details = EnumUtil.GetValues<T>()
        .ToDictionary(
            x => x,
            x =>
            {
                MemberInfo[] members = typeof(T).GetMember(x.ToString());
                WizardEnumValueAttribute attr = members[0].GetCustomAttribute<WizardEnumValueAttribute>(true);

                // GroupKey is optional: when it is absent the details get a null group, otherwise
                // it is converted with ToTranslatable.
                return new Container(
                    x,
                    attr,
                    new WizardOptionDetails(attr.Text, attr.Description, attr.GroupKey?.ToTranslatable())
                );
            }
        );

    /// <summary>
    /// Exposes the typed data object through the non-generic IWizardData view.
    /// </summary>
    public override IWizardData WizardData => data;

    private readonly TData data;
}

public abstract partial class MultiOptionBooleanWizardPageFromAttributes<T> : IWizardPageProvider<T>
    where T : IWizardData
{
    private readonly int ordinal;
    private readonly IC<IIconManager> iconManager;
    private readonly TString title;
    private readonly TString description;
    private readonly IconEnum icon;
    private readonly bool includeNotes;
    private readonly bool includeRisk;
    /// <summary>
    /// Optional gate that the page's Next runs against the data; null means moving on always
    /// succeeds.
    /// </summary>
    private readonly Func<T, OperationResult>? allowNext;
    private readonly IReadOnlyList<PropertyContainer> properties;

    public abstract bool IsVisible(T data);

    /// <summary>
    /// targetProperties both picks and orders the options, and each name must be a key of
    /// propertyByName, that is, a readable and writable bool property of T matched by exact ordinal
    /// name.
    /// </summary>
    protected MultiOptionBooleanWizardPageFromAttributes(
        int ordinal,
        IC<IIconManager> iconManager,
        TString title,
        TString description,
        IconEnum icon,
        IReadOnlyList<string> targetProperties,
        Func<T, OperationResult>? allowNext = null,
        bool includeNotes = false,
        bool includeRisk = false
    )
    {
        this.ordinal = ordinal;
        this.iconManager = iconManager;
        this.title = title;
        this.description = description;
        this.icon = icon;
        this.includeNotes = includeNotes;
        this.includeRisk = includeRisk;
        this.allowNext = allowNext;

        // Resolved once here, so every page built later shares the same ordered list, and options
        // appear in the order of targetProperties.
        properties = targetProperties
            .Select(x => propertyByName[x])
            .ToArray();
    }

    /// <summary>
    /// Pairs a bool property with the option shown for it; the option key is the property name,
    /// which SetOptions and SelectedOptions both rely on.
    /// </summary>
    private sealed record PropertyContainer(
        PropertyInfo Property,
        WizardOption WizardOption
    );

    /// <summary>
    /// Includes inherited properties, but keeps only bool properties with both a getter and a
    /// setter, since pages read and write each one as an on/off flag. The display name falls back
    /// to the raw property name marked as untranslated, and the description falls back to empty. No
    /// group is set.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, PropertyContainer> propertyByName = typeof(T)
        .GetPropertiesWithInheritance()
        .Where(x => x.PropertyType == typeof(bool) && x.CanWrite && x.CanRead)
        .ToDictionarySafe(
            x => x.Name,
            x =>
            {
                PropertyNameAttribute? name = x.GetCustomAttribute<PropertyNameAttribute>();
                PropertyDescriptionAttribute? desc = x.GetCustomAttribute<PropertyDescriptionAttribute>();

                return new PropertyContainer(
                    x,
                    new WizardOption(
                        x.Name,
                        new WizardOptionDetails(
                            name?.Name ?? x.Name.DontTranslate(),
                            desc?.Description ?? TString.Empty,
                            null
                        )
                    )
                );
            },
            StringComparer.Ordinal
        );

    int IWizardPageProvider.Ordinal => ordinal;
    /// <summary>
    /// Showing these options never asks the wizard to reset its data.
    /// </summary>
    bool IWizardPageProvider<T>.ShouldResetWizardData => false;

    private sealed partial class Options : MultiOptionWizardPageBase
    {
        private readonly IReadOnlyList<PropertyContainer> properties;
        private readonly T data;
        private readonly Func<T, OperationResult>? allowNext;

        /// <summary>
        /// Computed from the live data on each read, and a property counts as selected when its
        /// current value is true. Example: with properties A, B, C where A is true, B false and C
        /// true, the result is [A, C].
        /// </summary>
        public override IReadOnlyList<string> SelectedOptions => properties
            .Where(x => (bool)x.Property.GetValue(data)!)
            .Select(x => x.Property.Name)
            .ToArray();

        public override IReadOnlyList<WizardOption> AvailableOptions => properties
            .Select(x => x.WizardOption)
            .ToArray();

        /// <summary>
        /// Writes every mapped property, not just the listed ones: listed keys become true and all
        /// others false. Keys that match no property are ignored, and duplicates collapse in the
        /// set. Example: with A true, SetOptions(["C"]) leaves A and B false and C true.
        /// </summary>
        public override void SetOptions(IReadOnlyList<string> options)
        {
            HashSet<string> set = options.ToHashSet();

            foreach (PropertyContainer v in properties)
                v.Property.SetValue(data, set.Contains(v.WizardOption.Key));
        }

        public override FrameworkElement? CustomLayout => null;

        /// <summary>
        /// Hands the decision to the provider's allowNext with this page's data; without one the
        /// page always allows moving on.
        /// </summary>
        public override OperationResult Next() => allowNext is not null
            ? allowNext(data)
            : OperationResult.Success;
    }

    /// <summary>
    /// The default finish step does nothing and returns success; subclasses may override it.
    /// </summary>
    public virtual OperationResult Finish(T data, SeldavioDocument.ISeldavioDocument target) => OperationResult.Success;

    /// <summary>
    /// A new Options page is made on each visible request, resolving the icon manager's Instance at
    /// that moment and sharing the cached property list. When IsVisible is false, the out page is
    /// null and false is returned.
    /// </summary>
    bool IWizardPageProvider<T>.TryGetPage(T data, out IWizardProviderPage? page)
    {
        if (IsVisible(data))
        {
            page = new Options(
                iconManager.Instance,
                title,
                description,
                icon,
                includeNotes,
                includeRisk,
                properties,
                data,
                allowNext
            );

            return true;
        }

        page = null;

        return false;
    }
}

/// <summary>
/// Base for multiple-option pages where one object plays page, content, state and provider page.
/// The explicit interface members return this, so the wizard sees a single instance under all four
/// roles.
/// </summary>
public abstract class MultiOptionWizardPageBase : IWizardPage, IWizardPageState, IWizardPageContent,
    IWizardProviderPage
{
    private readonly IWizardData data;
    private readonly bool includeNotes;
    private readonly bool includeRisk;

    protected MultiOptionWizardPageBase(
        TString title,
        TString description,
        IIcon icon,
        IWizardData data,
        bool includeNotes,
        bool includeRisk
    )
    {
        // data backs IWizardPageState.WizardData, and the notes and risk flags are reported only
        // through IWizardPageContent.
        this.data = data;
        this.includeNotes = includeNotes;
        this.includeRisk = includeRisk;

        Title = title;
        Description = description;
        Icon = icon;
    }

    public TString Title { get; }
    public TString Description { get; }
    public IIcon Icon { get; }

    IWizardPageContent IWizardPage.Content => this;
    IWizardPageState IWizardPage.State => this;
    /// <summary>
    /// The page kind and step are fixed: always MultipleOptions and NextWizardStep.Next, with no
    /// summary text, no mapped property and no data reset.
    /// </summary>
    WizardPageTypeEnum IWizardPageContent.PageType => WizardPageTypeEnum.MultipleOptions;
    IWizardPage IWizardProviderPage.Page => this;
    NextWizardStep IWizardProviderPage.NextStepType => NextWizardStep.Next;
    /// <summary>
    /// Virtual so a subclass can gate leaving the page; the base always succeeds.
    /// </summary>
    public virtual OperationResult Next() => OperationResult.Success;
    IWizardData IWizardPageState.WizardData => data;
    TString IWizardPageContent.SummaryText => TString.Empty;
    bool IWizardPageContent.IncludeNotes => includeNotes;
    bool IWizardPageContent.IncludeRisk => includeRisk;
    public abstract IReadOnlyList<string> SelectedOptions { get; }
    public abstract IReadOnlyList<WizardOption> AvailableOptions { get; }
    public abstract void SetOptions(IReadOnlyList<string> options);
    public abstract FrameworkElement? CustomLayout { get; }
    public PropertyInfo? MappedProperty => null;
    public bool ResetWizardData => false;
}

/// <summary>
/// Default provider page that allows both finish and next and moves to the next step. Subclasses
/// supply Page and may override the rest.
/// </summary>
public abstract class WizardProviderPageBase : IWizardProviderPage
{
    public virtual bool AllowFinish => true;
    public virtual bool AllowNext => true;
    public virtual NextWizardStep NextStepType => NextWizardStep.Next;
    public virtual OperationResult Next() => OperationResult.Success;
    public abstract IWizardPage Page { get; }
}

public abstract class WizardSingleEnumFromAttributesProviderBase<TData> : IWizardPageProvider<TData>
    where TData : IWizardData
{
    private readonly IC<IIconManager> iconManager;
    private readonly int ordinal;
    private readonly string title;
    private readonly string description;
    private readonly bool includeNotes;
    private readonly bool includeRisk;
    private readonly bool shouldResetWizardData;
    private readonly IconEnum icon;
    /// <summary>
    /// Closed over the enum type of dataProperty in the constructor, so GetPage can build a typed
    /// page without the provider itself being generic in that enum.
    /// </summary>
    private readonly IPageFactory pageFactory;
    private readonly PropertyInfo dataProperty;
    private readonly Func<Enum, NextWizardStep>? nextStepCondition;

    /// <summary>
    /// Non-generic view of PageFactory&lt;T&gt;, so one field can hold any closed version of it.
    /// </summary>
    private interface IPageFactory
    {
        IWizardProviderPage GetPage(TData data);
    }

    /// <summary>
    /// Reads every setting from the parent at GetPage time, so each page gets the parent's
    /// configuration and a freshly resolved icon manager Instance.
    /// </summary>
    private sealed class PageFactory<T> : IPageFactory
        where T : struct, Enum
    {
        public PageFactory(WizardSingleEnumFromAttributesProviderBase<TData> parent)
            => this.parent = parent;

        /// <summary>
        /// When a next-step condition is set, it is wrapped in a new lambda that calls the parent's
        /// delegate; when there is none, null is passed.
        /// </summary>
        public IWizardProviderPage GetPage(TData data) => new EnumWizardPageFromAttributes<T, TData>(
            parent.iconManager.Instance,
            data,
            parent.dataProperty,
            parent.title,
            parent.description,
            parent.icon,
            parent.includeRisk,
            parent.includeNotes,
            parent.shouldResetWizardData,
            parent.nextStepCondition != null
                ? x => parent.nextStepCondition(x)
                : null
        );

        private readonly WizardSingleEnumFromAttributesProviderBase<TData> parent;
    }

    public abstract bool IsVisible(TData data);

    /// <summary>
    /// name must be a public property of TData whose type is an enum. resetButtonEnabled becomes
    /// ShouldResetWizardData, and next is kept as the next-step condition.
    /// </summary>
    protected WizardSingleEnumFromAttributesProviderBase(
        IC<IIconManager> iconManager,
        int order,
        string name,
        string title,
        string description,
        IconEnum imageUri,
        bool includeRisk = false,
        bool includeNotes = false,
        bool resetButtonEnabled = false,
        Func<Enum, NextWizardStep>? next = null,
        bool nextButtonEnabled = true,
        bool cancelButtonEnabled = true
    )
    {
        this.iconManager = iconManager;
        this.ordinal = order;
        this.title = title;
        this.description = description;
        this.includeNotes = includeNotes;
        this.includeRisk = includeRisk;
        this.shouldResetWizardData = resetButtonEnabled;
        this.icon = imageUri;
        this.nextStepCondition = next;

        // GetProperty returns null for an unknown name, and the null-forgiving operator only
        // silences the warning, so such a name fails when PropertyType is read on the next
        // statement.
        dataProperty = typeof(TData).GetProperty(name)!;
        // PageFactory<T> is nested in a generic class, so its open definition takes TData first
        // and the enum type second. Example: a property Kind of type KindEnum yields
        // PageFactory<TData, KindEnum>, which builds EnumWizardPageFromAttributes<KindEnum,
        // TData>. A property type that breaks the struct, Enum constraint makes MakeGenericType
        // throw ArgumentException.
        pageFactory = (IPageFactory)typeof(PageFactory<>)
            .MakeGenericType(typeof(TData), dataProperty.PropertyType)
            .Create(this);
    }

    int IWizardPageProvider.Ordinal => ordinal;
    bool IWizardPageProvider<TData>.ShouldResetWizardData => shouldResetWizardData;

    public virtual OperationResult Finish(TData data, SeldavioDocument.ISeldavioDocument target) => OperationResult.Success;

    /// <summary>
    /// Visibility is checked on every request: visible data gets a new page from the factory,
    /// otherwise page is null and false is returned.
    /// </summary>
    bool IWizardPageProvider<TData>.TryGetPage(TData data, out IWizardProviderPage? page)
    {
        if (IsVisible(data))
        {
            page = pageFactory.GetPage(data);

            return true;
        }

        page = null;

        return false;
    }
}

/// <summary>
/// Provider for custom-layout pages whose content, icon and next step a subclass supplies through
/// GetLayout.
/// </summary>
public abstract class DocumentationWizardPageBase<TData> : IWizardPageProvider<TData>
    where TData : IWizardData
{
    private readonly int ordinal;
    int IWizardPageProvider.Ordinal => ordinal;
    bool IWizardPageProvider<TData>.ShouldResetWizardData => false;

    /// <summary>
    /// Page that shows a custom element and offers no options. It ignores SetOptions and turns off
    /// notes and risk.
    /// </summary>
    private sealed class DocumentationPage : WizardProviderPageBase, IWizardPage, IWizardPageContent, IWizardPageState
    {
        private readonly IIcon icon;
        private readonly TString title;
        private readonly TString description;
        private readonly NextWizardStep nextStep;
        private readonly IWizardData data;
        private readonly FrameworkElement layout;

        public DocumentationPage(
            IIcon icon,
            TString title,
            TString description,
            NextWizardStep nextStep,
            IWizardData data,
            FrameworkElement layout
        )
        {
            this.icon = icon;
            this.title = title;
            this.description = description;
            this.nextStep = nextStep;
            this.data = data;
            this.layout = layout;
        }

        public override IWizardPage Page => this;
        /// <summary>
        /// The step type is the one GetLayout chose for this data, replacing the base's fixed Next.
        /// </summary>
        public override NextWizardStep NextStepType => nextStep;
        public PropertyInfo? MappedProperty => null;
        public bool ResetWizardData => false;

        IWizardPageContent IWizardPage.Content => this;
        IWizardPageState IWizardPage.State => this;

        IWizardData IWizardPageState.WizardData => data;

        FrameworkElement IWizardPageContent.CustomLayout => layout;
        IIcon IWizardPageContent.Icon => icon;
        TString IWizardPageContent.Title => title;
        bool IWizardPageContent.IncludeNotes => false;
        bool IWizardPageContent.IncludeRisk => false;
        TString IWizardPageContent.Description => description;
        WizardPageTypeEnum IWizardPageContent.PageType => WizardPageTypeEnum.Custom;
        IReadOnlyList<WizardOption> IWizardPageContent.AvailableOptions => EmptyList<WizardOption>.Value;
        IReadOnlyList<string> IWizardPageState.SelectedOptions => EmptyList<string>.Value;
        TString IWizardPageContent.SummaryText => TString.Empty;
        void IWizardPageState.SetOptions(IReadOnlyList<string> options) { }
    }

    /// <summary>
    /// Called once per visible TryGetPage, so a subclass can build the title, text, icon, step type
    /// and element from the current data.
    /// </summary>
    protected abstract void GetLayout(
        TData data,
        out TString title,
        out TString description,
        out IIcon icon,
        out NextWizardStep nextStep,
        out FrameworkElement layout
    );

    public abstract bool IsVisible(TData data);

    protected DocumentationWizardPageBase(int ordinal) => this.ordinal = ordinal;

    public virtual OperationResult Finish(TData data, SeldavioDocument.ISeldavioDocument target) => OperationResult.Success;

    /// <summary>
    /// IsVisible runs before GetLayout, so GetLayout is only called for data that will actually
    /// show a page.
    /// </summary>
    bool IWizardPageProvider<TData>.TryGetPage(TData data, out IWizardProviderPage? page)
    {
        if (IsVisible(data))
        {
            GetLayout(
                data,
                out TString title,
                out TString description,
                out IIcon icon,
                out NextWizardStep nextStep,
                out FrameworkElement layout
            );

            page = new DocumentationPage(
                icon,
                title,
                description,
                nextStep,
                data,
                layout
            );

            return true;
        }

        page = null;

        return false;
    }
}
