namespace Seldavio.Globalization
{
    // ISO 639-1 codes; the language files store these as numbers, so the order stays
    public enum LanguageEnum
    {
        /// <summary>
        /// sv is 0 and it is 9. Append new codes at the end, because inserting one before en would
        /// turn en from 1 into 2.
        /// </summary>
        sv,
        en,
        fi,
        no,
        da,
        de,
        fr,
        es,
        pl,
        it
    }
}
