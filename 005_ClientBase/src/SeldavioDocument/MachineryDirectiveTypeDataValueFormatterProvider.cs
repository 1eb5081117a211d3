/*
 * Turns machinery directive enum values into translatable display names. The auto-registered
 * formatter provider hands each value to the GetName extension, which reads a fixed lookup table.
 */
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.SeldavioDocument
{
    [AutoRegister]
    public sealed class MachineryDirectiveTypeDataValueFormatterProvider
    : EnumDataValueFormatterProviderBase<MachineryDirectiveType>
    {
        protected override TString
        GetName(MachineryDirectiveType value) => value.GetName();
    }


    public static class MachineryDirectiveTypeExtensions
    {
        public static TString GetName(this MachineryDirectiveType value)
        {
            // Values missing from the table, such as undefined numeric casts, return an empty
            // string instead of throwing.
            if (!names.TryGetValue(value, out var result))
            {
                return TString.Empty;
            }

            return result;
        }


        /// <summary>
        /// Undefined maps to empty, so it displays blank just like an unknown value.
        /// </summary>
        private static readonly System.Collections.Generic.IReadOnlyDictionary<MachineryDirectiveType, TString> names =
        new System.Collections.Generic.Dictionary<MachineryDirectiveType, TString>
        {
            [MachineryDirectiveType.Undefined] = TString.Empty,
            [MachineryDirectiveType.NewMachinery] = "II 1A - Ny maskin CE".ToTranslatable(),
            [MachineryDirectiveType.PartOfMachinery] = "II 1B - Delmaskin".ToTranslatable(),
            [MachineryDirectiveType.SmallScaleTransformation] = "Mindre ombyggnad".ToTranslatable(),
            [MachineryDirectiveType.ExistingMachinery] = "Befintlig maskin".ToTranslatable(),
        };
    }
}
