/*
 * Implements a form field whose title, visibility and value come from delegates. The constructor
 * reads all three once and caches them. A handler on the shared change source reads them again on
 * every PropertyChanged, whatever property the event names. It raises Visible, Title and Value
 * notifications, in that order, only for those that differ from the cache. Writes go through the
 * Value setter into the supplied setValue action.
 */
using Seldavio.Data.Contract;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio.UI.Wpf.GenericForms;

public class FormFieldThatCanChange : NotifyPropertyChangedBase, IFormField 
{
    private readonly Func<TString> getTitle;
    private readonly Func<bool> getIsVisible;
    private readonly Func<string> getValue;
    private readonly Action<string> setValue;
    private readonly INotifyPropertyChanged source;
    private readonly AccessTypeEnum accessType;
    private readonly FormFieldType formFieldType;
    private readonly IReadOnlyList<IComboItem> valueList;
    private readonly IFormCheckbox checkbox;
    private readonly ParagraphOptions paragraphOptions;

    /// <summary>
    /// Cached copies that fresh reads are compared against to decide which notifications to raise.
    /// </summary>
    private TString title;
    private string stringValue;
    private bool isVisible;

    public FormFieldThatCanChange(Func<TString> getTitle, Func<bool> getIsVisible, Func<string> getValue, Action<string> setValue, INotifyPropertyChanged source, AccessTypeEnum accessType, FormFieldType formFieldType, IReadOnlyList<IComboItem> valueList, IFormCheckbox checkbox, ParagraphOptions paragraphOptions = default)
    {
        this.getTitle = getTitle;
        this.getIsVisible = getIsVisible;
        this.getValue = getValue;
        this.setValue = setValue;
        this.source = source;
        this.accessType = accessType;
        this.formFieldType = formFieldType;
        this.valueList = valueList;
        this.checkbox = checkbox;
        this.paragraphOptions = paragraphOptions;
        this.title = this.getTitle();
        this.stringValue = this.getValue();
        this.isVisible = this.getIsVisible();
    }

    bool IFormField.Visible => this.isVisible;
    AccessTypeEnum IFormField.AccessType => this.accessType;
    FormFieldType IFormField.FieldType => this.formFieldType;
    TString IFormField.Title => this.title;
    /// <summary>
    /// Reading Value always calls getValue and refreshes the cache. Setting it updates the cache
    /// before calling setValue, so if setValue makes the source raise PropertyChanged and getValue
    /// returns the written string, no Value notification follows. Example: writing "checked" to a
    /// checkbox field and reading back "checked" raises nothing for Value.
    /// </summary>
    string IFormField.Value { get => this.stringValue = getValue(); set { this.stringValue = value; this.setValue(value); } }

    protected override void RegisterEventHandlers()
    {
        this.source.PropertyChanged += (s, e) =>
        {
            // The three checks are independent, so one source event can raise up to three
            // notifications.
            var newVisible = getIsVisible();
            if (newVisible != this.isVisible)
            {
                this.isVisible = newVisible;
                this.RaiseEvent(nameof(IFormField.Visible));
            }

            var newTitle = this.getTitle();
            if (!TStringComparer.Ordinal.Equals(newTitle, this.title))
            {
                this.title = newTitle;
                this.RaiseEvent(nameof(IFormField.Title));
            }

            var newStringValue = this.getValue();
            // Values are compared ordinally, so "Yes" and "yes" differ and raise a Value
            // notification.
            if (!StringComparer.Ordinal.Equals(newStringValue, this.stringValue))
            {
                this.stringValue = newStringValue;
                this.RaiseEvent(nameof(IFormField.Value));
            }
        };
    }

    IReadOnlyList<IComboItem> IFormField.ValueList => this.valueList;

    IFormCheckbox IFormField.Checkbox => this.checkbox;

    ParagraphOptions IFormField.ParagraphOptions => paragraphOptions;
}
