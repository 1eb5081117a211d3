using Seldavio.Toolbox.Collections;
using System.Windows;

namespace Seldavio.UI.Wpf.Controls;

public sealed class ControlUIStateContainer : IControlUIStateContainer
{
    private readonly IReadOnlyDictionary<string, ControlUIState> sourceByKey;
    private readonly List<FrameworkElement> focusElements;

    public ControlUIStateContainer(IReadOnlyList<ControlUIState> source)
    {
        // Keys compare ordinally, so keys that differ only in case are separate entries.
        this.sourceByKey = source.ToDictionarySafe(static x => x.Key, static x => x, StringComparer.Ordinal);
        this.focusElements = new List<FrameworkElement>();
    }

    /// <summary>
    /// Non-focusable elements are ignored. Only the first element registered receives focus in
    /// SetFocus.
    /// </summary>
    public void SetFocusTo(FrameworkElement element)
    {
        if (element.Focusable)
        {
            this.focusElements.Add(element);
        }
    }

    /// <summary>
    /// Metoda vyhodnotí, že je možné pro konkrétní prvek (identifikován klíčem)
    /// obnovit stav spolu s případnou chybou.
    /// </summary>
    /// <returns>
    /// Příznak určující, jestli je možné obnovit stav prvku, pokud ANO, pak je možné načíst stav a Value nebude null.
    /// </returns>
    public bool TryGetUIState(string key, out ControlUIState state)
        => this.sourceByKey.TryGetValue(key, out state!);

    /// <summary>
    /// Does nothing when no focusable element was registered.
    /// </summary>
    public void SetFocus()
    {
        if (this.focusElements.Count > 0)
        {
            this.focusElements[0].Focus();
        }
    }
}
