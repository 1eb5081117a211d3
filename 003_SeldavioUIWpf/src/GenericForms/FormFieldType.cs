namespace Seldavio.UI.Wpf.GenericForms
{
    /// <summary>
    /// Represents the type of a form field.
    /// </summary>
    public enum FormFieldType
    {
        /// <summary>
        /// Represents a paragraph field.
        /// </summary>
        Paragraph,

        /// <summary>
        /// Represents a textbox field.
        /// </summary>
        Textbox,

        /// <summary>
        /// Represents a drop-down field.
        /// </summary>
        DropDown,

        /// <summary>
        /// Represents a checkbox field.
        /// </summary>
        Checkbox,
    }
}
