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
        private readonly List<IFormField> formFields;

        public FormBuilderSection(INotifyPropertyChanged changeSource, Func<TString> getTitle, Func<bool> getIsVisible)
        {
            this.changeSource = changeSource;
            this.getTitle = getTitle;
            this.getIsVisible = getIsVisible;
            this.formFields = new List<IFormField>();
        }
        public IFormBuilderSection AppendReadonlyField(TString title, Func<string> getValue, bool hideWhenEmpty = false)
        {
            return AppendReadonlyField(title, getValue, () => !hideWhenEmpty || !string.IsNullOrEmpty(getValue()));
        }

        public IFormBuilderSection AppendReadonlyField(TString title, Func<string> getValue, Func<bool> getIsVisible)
        {
            return AppendTextbox(title, getValue, s => { }, getIsVisible, AccessTypeEnum.ReadOnly);
        }

        public IFormBuilderSection AppendTextbox(TString title, Func<string> getValue, Action<string> setValue, Func<bool> getIsVisible)
        {
            return AppendTextbox(title, getValue, setValue, getIsVisible, AccessTypeEnum.ReadWrite);
        }

        private IFormBuilderSection AppendTextbox(TString title, Func<string> getValue, Action<string> setValue, Func<bool> getIsVisible, AccessTypeEnum accessType)
        {
            formFields.Add(new FormFieldThatCanChange(() => title, getIsVisible, getValue, setValue, changeSource, accessType, FormFieldType.Textbox, EmptyList<IComboItem>.Value, FormCheckbox.Default));
            return this;
        }

        public IFormSection GetSection()
        {
            return new FormSectionThatCanChange(formFields, getTitle, getIsVisible, changeSource);
        }

        public IFormBuilderSection AppendCheckbox(TString title, TString text, AccessTypeEnum accessType, Func<bool> getValue, Action<bool> setValue, Func<bool> getIsVisible)
        {
            var cb = new FormCheckbox(text);
            formFields.Add(new FormFieldThatCanChange(() => title, getIsVisible, () => getValue() ? cb.CheckedValue : cb.UncheckedValue, s => setValue(s == cb.CheckedValue), changeSource, accessType, FormFieldType.Checkbox, EmptyList<IComboItem>.Value, cb));
            return this;
        }

        public IFormBuilderSection AppendParagraph(TString title, Func<bool> getIsVisible, ParagraphOptions paragraphOptions = default)
        {
            formFields.Add(new FormFieldThatCanChange(() => title, getIsVisible, () => string.Empty, notused => { }, changeSource, AccessTypeEnum.ReadOnly, FormFieldType.Paragraph, EmptyList<IComboItem>.Value, FormCheckbox.Default, paragraphOptions));
            return this;
        }

        public IFormBuilderSection AppendDropdown(TString title, IReadOnlyList<IComboItem> comboItems, AccessTypeEnum accessType, Func<string> getValue, Action<string> setValue, Func<bool> getIsVisible)
        {
            formFields.Add(new FormFieldThatCanChange(() => title, getIsVisible, getValue, setValue, changeSource, accessType, FormFieldType.DropDown, comboItems, FormCheckbox.Default));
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

    public IFormBuilderSection AddDyanmicSection(Func<TString> getTitle, Func<bool> getIsVisible)
    {
        var bld = new FormBuilderSection(this.changeSource, getTitle, getIsVisible);
        this.sections.Add(bld);
        return bld;
    }

    public IFormBuilderSection AddStaticSection(TString title)
    {
        FixLater.Do();
        var bld = new FormBuilderSection(this.changeSource, () => title, () => true);
        this.sections.Add(bld);
        return bld;
    }

    public IReadOnlyList<IFormSection> GetSections()
    {
        return this.sections.Select(x => x.GetSection()).EnsureList();
    }
}
