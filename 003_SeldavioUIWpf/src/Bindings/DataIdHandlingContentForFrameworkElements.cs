/*
 * Maps data ids to the WPF elements bound to them and answers IDataHandlingContent queries against
 * that map: whether an id is handled, visibility, highlighting and focus. The map is built lazily
 * on the first query, so the element sequence passed to the constructor is enumerated at that
 * point, not when the object is constructed.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.Bindings;

public sealed class DataIdHandlingContentForFrameworkElements : IDataHandlingContent<DataId>
{
    private DocumentHandle documentHandle;
    private readonly Lazy<IReadOnlyDictionary<DataId, FrameworkElement>> elementsById;

    public DataIdHandlingContentForFrameworkElements(
        DocumentHandle documentHandle,
        IEnumerable<FrameworkElement> elements
        )
    {
        this.documentHandle = documentHandle;

        // Populate a dictionary with all FrameworkElements that bind to a data id
        this.elementsById = new(
            () =>
            {
                // Keys are compared with DataIdComparer.Instance rather than DataId's default
                // equality.
                var dictionary = new Dictionary<DataId, FrameworkElement>(DataIdComparer.Instance);
                foreach (var element in elements)
                {
                    if (element.TryBindToId(out var id))
                    {
                        // If two elements resolve to the same id, the later one in the sequence
                        // wins because the indexer overwrites the entry.
                        dictionary[id] = element;
                    }
                }
                return dictionary;
            });
    }

    bool IDataHandlingContent<DataId>.IsHandling(DataId data)
        => elementsById.Value.ContainsKey(data);

    DocumentHandle IDataHandlingContent.Handle
        => documentHandle;

    ContentVisibility IDataHandlingContent.GetVisibility()
    {
        // Visibility is judged from the first element in the dictionary only. An empty map reports
        // that nothing is placed in a window and nothing is in an unselected tab.
        if (elementsById.Value.Count > 0)
        {
            var element = elementsById.Value.Values.First();
            var parentPath = element.GetParentPath();
            if ((
                element is System.Windows.Window ||
                parentPath.Any(x => x is System.Windows.Window)
                ))
            {
                // IsInUnselectedTab is true if any TabItem among the element's ancestors is not
                // selected.
                return new(
                    IsPlacedInWindow: true,
                    IsInUnselectedTab: parentPath.OfType<TabItem>().Any(x => !x.IsSelected)
                    );
            }
        }
        return new(IsPlacedInWindow: false, IsInUnselectedTab: false);
    }

    bool IDataHandlingContent<DataId>.Highlight(
        DataId data,
        IContentHighlightInformation highlightInformation
        )
    {
        // An element whose DataContext is null is not highlighted, and the call returns false as
        // if the id were not handled.
        if(elementsById.Value.TryGetValue(
            data,
            out var element
            ) && element.DataContext is not null)
        {
            element.HighlightElement(highlightInformation);
            return true;
        }
        return false;
    }

    bool IDataHandlingContent<DataId>.SetFocus(DataId data)
    {
        if (elementsById.Value.TryGetValue(data, out var element))
        {
            element.FocusAndMakeVisible();
            return true;
        }
        return false;
    }
}
