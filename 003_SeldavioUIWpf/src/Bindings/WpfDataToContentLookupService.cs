/*
 * Keeps a locked list of registered contents and, given a document handle and some data, finds the
 * contents with that handle and data type that handle the data, visible ones first. Focus goes to
 * the first of them that accepts it, while a highlight goes to all of them. Contents register and
 * unregister one at a time, or all at once for a document handle through UnregisterAll.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Document.Model;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Bindings;

/// <summary>
/// Content in an open document that shows some data (a data id, a risk item, ...).
/// </summary>
public interface IDataHandlingContent
{
    SeldavioDocument.DocumentHandle Handle { get; }

    ContentVisibility GetVisibility();
}

public interface IDataHandlingContent<in TData> : IDataHandlingContent
{
    bool IsHandling(TData data);

    bool Highlight(TData data, IContentHighlightInformation highlightInformation);

    bool SetFocus(TData data);
}

/// <summary>
/// Finds the content that shows some data of a document, to focus or highlight it.
/// </summary>
[SingletonService]
public interface IWpfDataToContentLookupService
{
    void Register<TData>(IDataHandlingContent<TData> content);

    void Unregister<TData>(IDataHandlingContent<TData> content);

    void UnregisterAll(SeldavioDocument.DocumentHandle handle);

    bool SetFocus<TData>(SeldavioDocument.DocumentHandle handle, TData data);

    bool Highlight<TData>(SeldavioDocument.DocumentHandle handle, TData data, IContentHighlightInformation highlightInformation);
}

/// <summary>
/// Håller det registrerade innehållet; fokus går till innehåll som syns (i ett fönster, inte i en dold flik) före annat.
/// </summary>
[AutoRegister]
public sealed class WpfDataToContentLookupService : IWpfDataToContentLookupService
{
    /// <summary>
    /// Holds contents of every data type in one list, since Find picks the wanted type with OfType.
    /// Registering the same content twice adds two entries, and Unregister removes only the first
    /// of them.
    /// </summary>
    private readonly List<IDataHandlingContent> contents = new();
    private readonly object lockObject = new();

    void IWpfDataToContentLookupService.Register<TData>(IDataHandlingContent<TData> content)
    {
        lock (lockObject) contents.Add(content);
    }

    void IWpfDataToContentLookupService.Unregister<TData>(IDataHandlingContent<TData> content)
    {
        lock (lockObject) contents.Remove(content);
    }

    void IWpfDataToContentLookupService.UnregisterAll(SeldavioDocument.DocumentHandle handle)
    {
        // Handles are matched through DocumentHandleComparer, the same comparer Find uses, so
        // UnregisterAll removes exactly the contents Find would return for that handle.
        lock (lockObject) contents.RemoveAll(x => SeldavioDocument.DocumentHandleComparer.Instance.Equals(x.Handle, handle));
    }

    private IReadOnlyList<IDataHandlingContent<TData>> Find<TData>(SeldavioDocument.DocumentHandle handle, TData data)
    {
        lock (lockObject)
        {
            // ToArray takes a snapshot inside the lock, so SetFocus and Highlight later run on the
            // contents without holding it, while IsHandling and GetVisibility are called under it.
            // OrderByDescending on a bool puts true first and keeps the registration order
            // otherwise: A in an unselected tab and B in a window's selected tab come back as B,
            // A.
            return contents
                .Where(x => SeldavioDocument.DocumentHandleComparer.Instance.Equals(x.Handle, handle))
                .OfType<IDataHandlingContent<TData>>()
                .Where(x => x.IsHandling(data))
                .OrderByDescending(x => x.GetVisibility() is { IsPlacedInWindow: true, IsInUnselectedTab: false })
                .ToArray();
        }
    }

    bool IWpfDataToContentLookupService.SetFocus<TData>(SeldavioDocument.DocumentHandle handle, TData data)
    {
        // Any stops at the first content whose SetFocus returns true, so a less visible content is
        // tried only when the ones before it refuse. With no matching content the result is false.
        return Find(handle, data).Any(x => x.SetFocus(data));
    }

    bool IWpfDataToContentLookupService.Highlight<TData>(SeldavioDocument.DocumentHandle handle, TData data, IContentHighlightInformation highlightInformation)
    {
        var result = false;
        foreach (var content in Find(handle, data))
        {
            // The non-short-circuit |= lets every matching content be highlighted, even after one
            // has returned true; the result is true if at least one did.
            result |= content.Highlight(data, highlightInformation);
        }

        return result;
    }
}
