/*
 * One caption and value pair, as listed in PrintCESignModel.Values.
 */
namespace Seldavio.Services.Printing.Templates.CE
{
    public sealed record PrintCESignModelValues(
        string Caption,
        string Value
        );
}
