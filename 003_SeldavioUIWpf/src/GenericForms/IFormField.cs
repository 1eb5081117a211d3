/*
 * One field of a generic form that raises property-change notifications. FieldType tells which
 * kind of field it is.
 */
using Seldavio.Data.Contract;
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio.UI.Wpf.GenericForms
{
    public interface IFormField :
        INotifyPropertyChanged
    {
        bool Visible { get; }
        AccessTypeEnum AccessType { get; }
        FormFieldType FieldType { get; }
        TString? Title { get; }
        /// <summary>
        /// Value is a string for every field type. For checkboxes, IFormCheckbox supplies the
        /// checked and unchecked strings.
        /// </summary>
        string Value { get; set; }
        IReadOnlyList<IComboItem> ValueList { get; }
        /// <summary>
        /// Checkbox is nullable.
        /// </summary>
        IFormCheckbox? Checkbox { get; }
        ParagraphOptions ParagraphOptions { get; }
    }
}
