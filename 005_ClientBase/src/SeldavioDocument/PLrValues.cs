namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Innehåller värden för PLr.
    /// </summary>
    public record struct PLrValues(int S, int F, int P, bool PLrReduce);
}
