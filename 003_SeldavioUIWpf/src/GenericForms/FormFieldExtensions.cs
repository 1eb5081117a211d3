/*
 * Turns a form field's stored value into display text, mapping dropdown keys to entry text and
 * checkbox values to a box glyph plus the translated label.
 */
using System.Linq;
using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio.UI.Wpf.GenericForms;

public static class FormFieldExtensions
{
    private static readonly string EMPTY_BOX = '☐'.ToString();
    private static readonly string CHECKED_BOX = '☑'.ToString();

    public static string GetTextFromValue(this IFormField field, ITranslator translator)
    {
        var str = field.Value ?? string.Empty;
        // A null or empty value is returned as empty text for every field type, so an unset
        // checkbox shows no box at all.
        if (!string.IsNullOrEmpty(str))
        {
            if (field.FieldType == FormFieldType.DropDown)
            {
                return field.ValueList.FirstOrDefault(x => x.Key == str)?.Text ?? str;
            }
            else if (field.FieldType == FormFieldType.Checkbox)
            {
                // Example: a value of "checked" with empty checkbox text gives "☑" after Trim,
                // while any other non-empty value gives the empty box.
                return $"{(str == field.Checkbox.CheckedValue ? CHECKED_BOX : EMPTY_BOX)} {field.Checkbox.Text.Translate(translator)}".Trim();
            }
        }
        return str;
    }
}
