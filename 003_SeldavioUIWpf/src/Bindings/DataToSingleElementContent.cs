using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Document.Model;

namespace Seldavio.UI.Wpf.Bindings;

/// <summary>
/// En specialiserad implementation av <see cref="IDataHandlingContent{TData}"/> som endast beaktar
/// ett enda värde av <typeparamref name="TData"/> för datamodellen och som endast kan peka på ett visst <see cref="FrameworkElement"/> när det
/// ska markeras upp.
/// </summary>
/// <typeparam name="TData">Vilken typ av data som ska jämföras med.</typeparam>
public sealed class DataToSingleElementContent<TData> : IDataHandlingContent<TData>
{
    /// <summary>
    /// Skapar en instans.
    /// </summary>
    /// <param name="documentHandle">
    /// Vilket dokument som detta pekar på.
    /// Detta är för att den som anropar ska kunna avgöra om den ens ska fråga just den här eller inte.
    /// </param>
    /// <param name="frameworkElement">Vilket WPF-Element som ska pekas på.</param>
    /// <param name="contentData">Vilken datamodell som tillhör det här framework-elementet.</param>
    /// <param name="comparer">Hur man jämför om data är det samma som i <paramref name="contentData"/>.</param>
    /// <param name="beforeHighlight">Kommer att anropas innan <paramref name="frameworkElement"/> markeras upp</param>
    /// <param name="beforeFocus">Kommer att anropas innan <paramref name="frameworkElement"/> fokuseras</param>
    public DataToSingleElementContent(
        SeldavioDocument.DocumentHandle documentHandle,
        FrameworkElement frameworkElement, TData contentData, IEqualityComparer<TData> comparer,
        Action<TData>? beforeHighlight = null, Action<TData>? beforeFocus = null)
    {
        // The arguments are stored as given, with no null checks.
        m_TheHandle = documentHandle;
        m_TheElement = frameworkElement;
        m_TheData = contentData;
        m_Comparer = comparer;
        m_Before = beforeHighlight;
        m_BeforeFocus = beforeFocus;
    }

    /// <summary>
    /// This instance handles one data value, decided only by m_Comparer against m_TheData.
    /// </summary>
    private readonly SeldavioDocument.DocumentHandle m_TheHandle;
    private readonly FrameworkElement m_TheElement;
    private readonly TData m_TheData;
    private readonly IEqualityComparer<TData> m_Comparer;
    private readonly Action<TData>? m_Before;
    private readonly Action<TData>? m_BeforeFocus;

    /// <inheritdoc />
    SeldavioDocument.DocumentHandle IDataHandlingContent.Handle => m_TheHandle;

    /// <summary>
    /// Content counts as placed in a window only if IsPlacedInWindow says so. It is in an
    /// unselected tab if any TabItem on its parent path is not selected.
    /// </summary>
    ContentVisibility IDataHandlingContent.GetVisibility()
    {
        if (m_TheElement.IsPlacedInWindow())
        {
            var source = m_TheElement.GetParentPath();
            return new ContentVisibility(
                true,
                source.OfType<TabItem>().Any(x => x.IsSelected == false)
            );
        }

        // Content outside a window never reports an unselected tab.
        return new ContentVisibility(false, false);
    }

    /// <inheritdoc />
    bool IDataHandlingContent<TData>.Highlight(TData data, IContentHighlightInformation highlightInformation)
    {
        // The callback gets the requested data, not m_TheData. It runs before the highlight, and
        // IsHandling is not checked here.
        m_Before?.Invoke(data);
        m_TheElement.HighlightElement(highlightInformation);
        return true;
    }

    /// <inheritdoc />
    bool IDataHandlingContent<TData>.IsHandling(TData data) => m_Comparer.Equals(data, m_TheData);

    /// <inheritdoc />
    bool IDataHandlingContent<TData>.SetFocus(TData data)
    {
        // Highlight and SetFocus always return true once the element call returns.
        m_BeforeFocus?.Invoke(data);
        m_TheElement.FocusAndMakeVisible();
        return true;
    }
}
