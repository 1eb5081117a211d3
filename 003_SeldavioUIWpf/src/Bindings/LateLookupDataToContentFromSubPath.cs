/*
 * Lazily maps DataIds under a root DataId to the WPF elements that display them, so that links can
 * highlight or focus those elements. Highlight and SetFocus both go through WithElement, which
 * first tries the cached element for the id, then scans the element tree from the root and tries
 * again. The dictionary of found elements and the set of scanned elements persist between calls
 * and are never cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Document.Model;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.Bindings;

/// <summary>
/// Grundklass för implementation av innehåll som arbetar med DataIdn och letar upp UI-element enligt en
/// subpath.
/// </summary>
[SimplifyAttribute($@"Den här typen är skapad för att kunna ärva ifrån, men det finns inga ytterligare
                implementationer av den. De metoder och properties som är markerade som virtual
                skulle kunna tas bort/förenklas")]
public class LateLookupDataToContentFromSubPath
    : IDataHandlingContent<DataId>
{
    private static readonly ILogger logger = Logger.GetLogger<LateLookupDataToContentFromSubPath>();

    /// <summary>
    /// Filled only by LoadLookupsRecursive; if two elements bind to the same id, the one found
    /// later replaces the earlier one.
    /// </summary>
    private readonly Dictionary<DataId, FrameworkElement>
        elementsByDataId = new(DataIdComparer.Instance);

    /// <summary>
    /// Compares by instance, so each element is asked for its id at most once for the life of this
    /// object, even if its binding changes later.
    /// </summary>
    private readonly HashSet<FrameworkElement> scannedElements = new(InstanceComparer<FrameworkElement>.Instance);

    private SeldavioDocument.DocumentHandle m_Handle;
    private DataId m_RootId;
    private FrameworkElement m_RootElement;

    /// <summary>
    /// Skapar en instans.
    /// </summary>
    /// <param name="documentHandle">Dokumentet som denna innehåller mapping till.</param>
    /// <param name="rootId"><see cref="DataId"/> för den nod i dokumentet som detta är en proxy för.</param>
    /// <param name="rootElement">Rot-elementet för alla UI-element som hör till <paramref name="rootId"/></param>
    public LateLookupDataToContentFromSubPath(
        SeldavioDocument.DocumentHandle documentHandle,
        DataId rootId, FrameworkElement rootElement)
    {
        m_Handle = documentHandle;
        m_RootId = rootId;
        m_RootElement = rootElement;
    }

    /// <inheritdoc />
    SeldavioDocument.DocumentHandle IDataHandlingContent.Handle => m_Handle;

    /// <inheritdoc />
    bool IDataHandlingContent<DataId>.IsHandling(DataId data) => data.IsSubpathOfOrEqualTo(m_RootId);


    /// <inheritdoc />
    bool IDataHandlingContent<DataId>.Highlight(DataId data, IContentHighlightInformation highlightInformation)
        => WithElement(data, x =>
        {
            if (CanHighlight(data, highlightInformation, x))
            {
                x.HighlightElement(highlightInformation);
                return true;
            }

            return false;
        });

    /// <summary>
    /// Anger om innehållet är aktivt och ska leta upp element.
    /// </summary>
    protected virtual bool IsActive => true;

    /// <inheritdoc />
    ContentVisibility IDataHandlingContent.GetVisibility()
    {
        var source = m_RootElement.GetParentPath();
        // Content counts as placed in a window if the root is a Window or has one among its
        // parents; it is then in an unselected tab if any TabItem on that path is not selected.
        return m_RootElement is Window || source.Any(x => x is Window)
            ? new ContentVisibility(true, source.OfType<TabItem>().Any(x => !x.IsSelected))
            : new ContentVisibility(false, false);
    }
#region


    /// <summary>
    /// Avgör om <paramref name="element"/> kan fokuseras.
    /// </summary>
    protected virtual bool CanFocus(
        DataId dataId, FrameworkElement element)
        => true;

    /// <summary>
    /// Avgör om <paramref name="element"/> kan markeras upp.
    /// </summary>
    protected virtual bool CanHighlight(
        DataId dataId, IContentHighlightInformation highlightInformation, FrameworkElement element)
        => true;

#endregion


    /// <inheritdoc />
    bool IDataHandlingContent<DataId>.SetFocus(DataId data)
        => WithElement(data, x =>
        {
            if (CanFocus(data, x))
            {
                x.FocusAndMakeVisible();
                return true;
            }

            return false;
        });

    private bool WithElement(DataId id, Func<FrameworkElement, bool> func)
    {
        if (IsActive)
        {
            // If the cached element exists but the callback returns false, for example because
            // CanFocus refuses it, the tree is scanned anyway and the callback is tried a second
            // time.
            if (elementsByDataId.TryGetValue(id, out var existing) && func.Invoke(existing))
            {
                return true;
            }

            // Each scan starts again at the root; elements scanned earlier are not bound again,
            // but their children are still walked.
            LoadLookupsRecursive(m_RootElement, id, 0);

            if (elementsByDataId.TryGetValue(id, out existing) && func.Invoke(existing))
            {
                return true;
            }
        }

        return false;
    }

    private void LoadLookupsRecursive(
        FrameworkElement source,
        DataId dataId, int stack)
    {
        // The root has depth 0, so elements more than 100 levels below it are never scanned and
        // cannot be found.
        if (stack > 100)
        {
            logger.Warning("Too deep call stack...");
            return;
        }

        if (scannedElements.Add(source)
            && source.TryBindToId(out var sourceId))
        {
            elementsByDataId[sourceId] = source;
            // Returning here skips only this element's children; the caller's loop still goes on
            // to its remaining siblings.
            if (sourceId.Equals(dataId))
            {
                return;
            }
        }

        // GetChildren supplies the elements to descend into, each one level deeper, so every
        // branch shares the same depth limit.
        foreach (var child in source.GetChildren())
        {
            LoadLookupsRecursive(child, dataId, stack + 1);
        }
    }
}
