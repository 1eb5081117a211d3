/*
 * Describes a checkbox field's text and the two fixed strings, "checked" and "unchecked", that
 * every instance uses to store its state.
 */
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.GenericForms;

public sealed record FormCheckbox(TString Text) : IFormCheckbox
{
    private const string CHECKED = "checked";
    private const string UNCHECKED = "unchecked";
    public string CheckedValue => CHECKED;
    public string UncheckedValue => UNCHECKED;
    public static readonly FormCheckbox Default = new FormCheckbox(TString.Empty);
}
