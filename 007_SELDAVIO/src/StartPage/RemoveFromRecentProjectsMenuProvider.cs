/*
 * Adds a remove-from-list item to the start page's recent-projects context menu. The item is built
 * only for the START_PAGE_RECENT_PROJECTS context and is visible for any non-null handle. Its
 * action first asks the document service to drop that handle from the recent list. Then, through
 * the dispatcher, it tells every injected lifecycle listener that the recent projects changed.
 */
using System;
using System.Collections.Generic;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.UserFunctions;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.StartPage;

[AutoRegister]
public sealed class RemoveFromRecentProjectsMenuProvider : IWpfMenuProvider<SeldavioDocument.DocumentHandle>
{
    private const string ID = "RemoveFromRecentProjectsMenuProvider";
    private readonly IC<IDocumentService> idService;
    /// <summary>
    /// Every listener here is notified after each removal; with an empty list the removal still
    /// happens but nobody is told.
    /// </summary>
    private readonly IReadOnlyList<ISeldavioDocumentLifecycleListner> lifecycleListners;
    private readonly IC<IDispatcher> dispatcher;

    public RemoveFromRecentProjectsMenuProvider(IC<IDocumentService> documentService,
        IReadOnlyList<ISeldavioDocumentLifecycleListner> lifecycleListners, IC<IDispatcher> dispatcher)
    {
        idService = documentService;
        this.lifecycleListners = lifecycleListners;
        this.dispatcher = dispatcher;
    }

    string IProvider.ProviderId => ID;

    IReadOnlyList<IWpfMenuItem<SeldavioDocument.DocumentHandle>>
        IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetItems(
            ApplicationMenuContextId applicationMenuContext)
    {
        var menuItems = new List<IWpfMenuItem<SeldavioDocument.DocumentHandle>>();

        if (ApplicationMenuContextIdComparer.Instance.Equals(applicationMenuContext, CommonApplicationContext.START_PAGE_RECENT_PROJECTS))
        {
            // The label is shared from RecentDocumentBlock, while the description is a separate
            // translatable text; sort order 1000 fixes its place among other items in the empty
            // group.
            menuItems.Add(new DocHandleItem(RecentDocumentBlock.REMOVE_FROM_LIST_LABEL, MenuGroupId.Empty, 1000, "Tar bort dokumentet från listan med senaste dokument, men tar inte bort själva dokumentet¤".ToTranslatable(), h => {
                // RemoveFromRecent takes a collection, so the single handle is wrapped in a
                // one-element array.
                idService.Instance.RemoveFromRecent(h.ToSingleElementArray());
                // Notification runs only after the removal so listeners see the updated list, and
                // it is marshalled through the dispatcher instead of calling listeners directly.
                dispatcher.Instance.Invoke(() => {
                    foreach (var listener in lifecycleListners) listener.RecentProjectsChanged();
                });
            }));
        }

        return menuItems;
    }

    ITryResult<IWpfMenuAction> IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetDefaultAction(
        ApplicationMenuContextId applicationMenuContext, SeldavioDocument.DocumentHandle dataContext)
    {
        // No default action is offered for any context or handle.
        return TryResult<IWpfMenuAction>.Fail;
    }

    private sealed class DocHandleItem : WpfContextMenuItemBase<SeldavioDocument.DocumentHandle>
    {
        public DocHandleItem(TString text, MenuGroupId groupId, int sortOrder, TString description, Action<SeldavioDocument.DocumentHandle> action)
            : base(text, groupId, sortOrder, description, action)
        {
        }

        public override WpfMenuVisibilityEnum GetVisibility(SeldavioDocument.DocumentHandle dataContext)
        {
            // Only a null handle hides the item, so documents with existing and missing files both
            // show it.
            if (dataContext is null) return WpfMenuVisibilityEnum.Hidden;

            return WpfMenuVisibilityEnum.Enabled;
        }
    }
}
