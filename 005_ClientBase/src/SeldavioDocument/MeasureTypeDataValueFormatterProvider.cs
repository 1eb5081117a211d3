/*
 * Formats measure type values for display using the short code text from GetCode rather than the
 * longer name.
 */
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;


namespace Seldavio.Document.Model.SeldavioDocument
{
    [AutoRegister]
    public sealed class MeasureTypeDataValueFormatterProvider : EnumDataValueFormatterProviderBase<MeasureType>
    {
        protected override TString GetName(MeasureType value) => value.GetCode();
    }
}
