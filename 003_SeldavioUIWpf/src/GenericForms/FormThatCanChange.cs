/*
 * Presents a form made of sections whose title, subtitle and visibility are produced by delegates
 * over a shared change source. The constructor caches all three. Each PropertyChanged on the
 * source evaluates them again in the order title, subtitle, visibility, and raises a notification
 * for each one that changed. The sections list is handed out exactly as passed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Objects;

namespace Seldavio.UI.Wpf.GenericForms;

public sealed class FormThatCanChange : NotifyPropertyChangedBase, IForm
{
    private readonly IReadOnlyList<IFormSection> sections;
    private readonly Func<TString> getTitle;
    private readonly Func<TString> getSubTitle;
    private readonly Func<bool> getIsVisible;
    private readonly INotifyPropertyChanged source;
    private TString title;
    private TString subTitle;
    private bool isVisible;

    public FormThatCanChange(IReadOnlyList<IFormSection> sections, Func<TString> getTitle, Func<TString> getSubTitle, Func<bool> getIsVisible, INotifyPropertyChanged source)
    {
        this.sections = sections;
        this.getTitle = getTitle;
        this.getSubTitle = getSubTitle;
        this.getIsVisible = getIsVisible;
        this.source = source;
        this.title = this.getTitle();
        this.subTitle = this.getSubTitle();
        this.isVisible = this.getIsVisible();
    }

    /// <summary>
    /// These getters return cached values, so they change only after the registered handler runs
    /// for a source event.
    /// </summary>
    TString IForm.Title => this.title;

    TString IForm.SubTitle => this.subTitle;

    IReadOnlyList<IFormSection> IForm.Sections => this.sections;

    bool IForm.Visible => this.isVisible;

    protected override void RegisterEventHandlers()
    {
        this.source.PropertyChanged += (s, e) =>
        {
            // Subtitle and visibility are checked even when the title changed, so one event can
            // produce up to three notifications.
            var newTitle = getTitle();
            if (!TStringComparer.Ordinal.Equals(newTitle, this.title))
            {
                this.title = newTitle;
                this.RaiseEvent(nameof(IForm.Title));
            }

            var newSubTitle = getSubTitle();
            if (!TStringComparer.Ordinal.Equals(newSubTitle, this.subTitle))
            {
                this.subTitle = newSubTitle;
                this.RaiseEvent(nameof(IForm.SubTitle));
            }

            var visible = getIsVisible();
            if (visible != isVisible)
            {
                this.isVisible = visible;
                this.RaiseEvent(nameof(IForm.Visible));
            }
        };
    }
}
