namespace Seldavio.UI.Wpf.Bindings
{
    /// <summary>
    /// Beskriver var innehåll är placerat i gränssnittet.
    /// </summary>
    /// <param name="IsPlacedInWindow">Om innehållet ligger i ett fönster.</param>
    /// <param name="IsInUnselectedTab">Om innehållet ligger i en flik som inte är vald.</param>
    public sealed record ContentVisibility(bool IsPlacedInWindow, bool IsInUnselectedTab);
}
