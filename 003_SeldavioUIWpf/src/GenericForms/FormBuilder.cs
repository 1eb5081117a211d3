/*
 * Builds generic form sections from delegates. A FormBuilder creates section builders that all
 * share one change source, and each section builder collects fields through chained Append calls.
 * GetSections then turns every builder into a FormSectionThatCanChange. Values, titles and
 * visibility all come from the supplied functions, so sections and fields re-read them when the
 * change source reports a property change. Fixed labels are wrapped in lambdas that return the
 * same TString each time.
 */
using Seldavio.Data.Contract;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio.UI.Wpf.GenericForms;

public sealed class FormBuilder
{
    private sealed class FormBuilderSection : IFormBuilderSection
    {
        private readonly INotifyPropertyChanged changeSource;
        private readonly Func<TString> getTitle;
        private readonly Func<bool> getIsVisible;
        /// <summary>
        /// Handed to FormSectionThatCanChange as is, so fields appended after GetSection still
        /// appear in that section's Fields.
        /// </summary>
        private readonly List<IFormField> formFields;

        public FormBuilderSection(INotifyPropertyChanged changeSource, Func<TString> getTitle, Func<bool> getIsVisible)
        {
            this.changeSource = changeSource;
            this.getTitle = getTitle;
            this.getIsVisible = getIsVisible;
            this.formFields = new List<IFormField>();
        }
        /// <summary>
        /// With hideWhenEmpty false the field is always visible. With it true, each visibility
        /// check calls readFunc again: a value of "" hides the field and "x" shows it.
        /// </summary>
        public IFormBuilderSection AppendReadonlyField(TString label, Func<string> readFunc, bool hideWhenEmpty = false)
        {
            return AppendReadonlyField(label, readFunc, () => !hideWhenEmpty || !string.IsNullOrEmpty(readFunc()));
        }

        public IFormBuilderSection AppendReadonlyField(TString label, Func<string> readFunc, Func<bool> visibleFunc)
        {
            // Read-only fields get a setter that discards the value.
            return AppendTextbox(label, readFunc, s => { }, visibleFunc, AccessTypeEnum.ReadOnly);
        }

        public IFormBuilderSection AppendTextbox(TString label, Func<string> readFunc, Action<string> writeAction, Func<bool> visibleFunc)
        {
            return AppendTextbox(label, readFunc, writeAction, visibleFunc, AccessTypeEnum.ReadWrite);
        }

        /// <summary>
        /// Every Append method returns this section so that calls can be chained.
        /// </summary>
        private IFormBuilderSection AppendTextbox(TString title, Func<string> getValue, Action<string> setValue, Func<bool> getIsVisible, AccessTypeEnum accessType)
        {
            formFields.Add(new FormFieldThatCanChange(() => title, getIsVisible, getValue, setValue, changeSource, accessType, FormFieldType.Textbox, EmptyList<IComboItem>.Value, FormCheckbox.Default));
            return this;
        }

        public IFormSection GetSection()
        {
            return new FormSectionThatCanChange(formFields, getTitle, getIsVisible, changeSource);
        }

        public IFormBuilderSection AppendCheckbox(TString label, AccessTypeEnum accessType, Func<bool> readFunc, Action<bool> writeAction, Func<bool> visibleFunc, TString text = null)
        {
            // Maps between bool and the checkbox's strings. True reads as CheckedValue, and a
            // written string counts as true only when it equals CheckedValue, so any other string
            // writes false.
            var cb = new FormCheckbox(text);
            formFields.Add(new FormFieldThatCanChange(() => label, visibleFunc, () => readFunc() ? cb.CheckedValue : cb.UncheckedValue, s => writeAction(s == cb.CheckedValue), changeSource, accessType, FormFieldType.Checkbox, EmptyList<IComboItem>.Value, cb));
            return this;
        }

        public IFormBuilderSection AppendParagraph(TString label, Func<bool> visibleFunc, ParagraphOptions options = default)
        {
            // A paragraph carries only its label and options; its value is always empty and writes
            // are ignored.
            formFields.Add(new FormFieldThatCanChange(() => label, visibleFunc, () => string.Empty, notused => { }, changeSource, AccessTypeEnum.ReadOnly, FormFieldType.Paragraph, EmptyList<IComboItem>.Value, FormCheckbox.Default, options));
            return this;
        }

        public IFormBuilderSection AppendDropdown(TString label, IReadOnlyList<IComboItem> entries, AccessTypeEnum accessType, Func<string> readFunc, Action<string> writeFunc, Func<bool> visibleFunc)
        {
            // readFunc and writeFunc work with the selected entry's key, which FormFieldExtensions
            // maps back to the entry's text for display.
            formFields.Add(new FormFieldThatCanChange(() => label, visibleFunc, readFunc, writeFunc, changeSource, accessType, FormFieldType.DropDown, entries, FormCheckbox.Default));
            return this;
        }
    }

    private INotifyPropertyChanged changeSource;
    private readonly List<FormBuilderSection> sections;

    public FormBuilder(INotifyPropertyChanged changeSource)
    {
        this.changeSource = changeSource;
        this.sections = new List<FormBuilderSection>();
    }

    /// <summary>
    /// Title and visibility are evaluated again from these functions whenever the change source
    /// raises PropertyChanged.
    /// </summary>
    public IFormBuilderSection AddDyanmicSection(Func<TString> labelFunc, Func<bool> isVisibleFunc)
    {
        var bld = new FormBuilderSection(this.changeSource, labelFunc, isVisibleFunc);
        this.sections.Add(bld);
        return bld;
    }

    public IFormBuilderSection AddStaticSection(TString title)
    {
        FixLater.Do();
        // A static section always reports visible and keeps the given title.
        var bld = new FormBuilderSection(this.changeSource, () => title, () => true);
        this.sections.Add(bld);
        return bld;
    }

    public IReadOnlyList<IFormSection> GetSections()
    {
        // Each call builds new section objects over the builders' current field lists.
        return this.sections.Select(x => x.GetSection()).EnsureList();
    }
}
