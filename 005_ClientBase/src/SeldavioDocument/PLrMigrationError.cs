namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Representerar ett fel som uppstod vid migreringen av PLr till PLrF och PLrP.
    /// </summary>
    /// <param name="RiskType">Variationen som felet uppstod i.</param>
    /// <param name="Section">Analsyavsnittet som variationen befann i.</param>
    /// <param name="RiskSourceIndex">Indexpositionen för variationen i det sammansatta elementet.</param>
    /// <param name="MigratedPLrF">Den felaktiga migrerade PLrF.</param>
    /// <param name="CorrectPLrF">Det korrekta PLrF.</param>
    /// <param name="CorrectReduceWasLost">Anger om sannolikheten var reducerad enligt värderingen.</param>
    public sealed record PLrMigrationError(string RiskType, string Section, int RiskSourceIndex, int MigratedPLrF, int CorrectPLrF, bool CorrectReduceWasLost);
}
