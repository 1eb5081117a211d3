/*
 * Wraps a list of form fields as a section whose title and visibility come from delegates. Both
 * are read once at construction and again on every PropertyChanged of the shared source. Visible
 * and then Title are raised only when a value differs from the cached one. The field list is
 * exposed exactly as passed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Objects;

namespace Seldavio.UI.Wpf.GenericForms;

public sealed class FormSectionThatCanChange : NotifyPropertyChangedBase, IFormSection
{
    private readonly IReadOnlyList<IFormField> fields;
    private readonly Func<TString> getTitle;
    private readonly Func<bool> getIsVisible;
    private readonly INotifyPropertyChanged source;
    private TString title;
    private bool isVisible;

    public FormSectionThatCanChange(IReadOnlyList<IFormField> fields, Func<TString> getTitle, Func<bool> getIsVisible, INotifyPropertyChanged source)
    {
        this.fields = fields;
        this.getTitle = getTitle;
        this.getIsVisible = getIsVisible;
        this.source = source;
        this.title = this.getTitle();
        this.isVisible = this.getIsVisible();
    }

    bool IFormSection.Visible => this.isVisible;

    TString IFormSection.Title => this.title;

    IReadOnlyList<IFormField> IFormSection.Fields => this.fields;

    protected override void RegisterEventHandlers()
    {
        this.source.PropertyChanged += (s, e) =>
        {
            // The event's property name is ignored; every change on the source triggers both
            // reads.
            var newVisible = getIsVisible();
            if (newVisible != this.isVisible)
            {
                this.isVisible = newVisible;
                this.RaiseEvent(nameof(IFormSection.Visible));
            }

            var newTitle = this.getTitle();
            if (!TStringComparer.Ordinal.Equals(newTitle, this.title))
            {
                this.title = newTitle;
                this.RaiseEvent(nameof(IFormSection.Title));
            }
        };
    }
}
