namespace Seldavio.Data.DeltaFile
{
    using Seldavio.Toolbox;
    using Seldavio.Toolbox.WorkInProgress;

    // Det är bara en filtyp som används i SELDAVIO idag.
    // Min tanke med att ha olika filtyper var att samma underliggande data-struktur
    // skulle kunna användas för olika filer (som t.ex. användarlistor, mallar etc).
    // Men eftersom det inte är så, och vi förmodligen inte kommer det, så kanske det
    // är lika bra att ta bort den här hanteringen helt.
    [Simplify("Det är bara en filtyp som används i SELDAVIO idag.\r\n                    Min tanke med att ha olika filtyper var att samma underliggande data-struktur\r\n                    skulle kunna användas för olika filer (som t.ex. användarlistor, mallar etc).\r\n                    Men eftersom det inte är så, och vi förmodligen inte kommer det, så kanske det\r\n                    är lika bra att ta bort den här hanteringen helt.")]
    public sealed class FileTypeId : CompoundIdBase
    {
        /// <summary>
        /// Identifies a file type by a provider id and an item id. The class adds nothing of its
        /// own, so equality and formatting are whatever CompoundIdBase defines.
        /// </summary>
        public FileTypeId(string providerId, string itemId) : base(providerId, itemId)
        {
        }
    }
}
