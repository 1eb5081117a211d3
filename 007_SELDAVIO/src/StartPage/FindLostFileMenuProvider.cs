/*
 * Adds one item to the start page's recent-projects context menu that lets the user point a
 * document handle at another file path when its file can no longer be found. GetItems builds the
 * item only for the START_PAGE_RECENT_PROJECTS context and returns an empty list for any other
 * context. The item hides itself for a null handle or one whose file still exists. Choosing it
 * passes the handle to the document service's ChangeFile.
 */
using System;
using System.Collections.Generic;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.UserFunctions;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.StartPage;

[AutoRegister]
public sealed class FindLostFileMenuProvider : IWpfMenuProvider<SeldavioDocument.DocumentHandle>
{
    private const string ID = "FindLostFileMenuProvider";
    private readonly IC<IDocumentService> idService;

    public FindLostFileMenuProvider(IC<IDocumentService> documentService)
    {
        idService = documentService;
    }

    string IProvider.ProviderId => ID;

    IReadOnlyList<IWpfMenuItem<SeldavioDocument.DocumentHandle>>
        IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetItems(
            ApplicationMenuContextId applicationMenuContext)
    {
        var menuItems = new List<IWpfMenuItem<SeldavioDocument.DocumentHandle>>();

        // The same translatable text serves as both label and description, and the document
        // service is resolved through Instance only when the action runs.
        if (ApplicationMenuContextIdComparer.Instance.Equals(applicationMenuContext, CommonApplicationContext.START_PAGE_RECENT_PROJECTS)) menuItems.Add(new MenuItem("Peka ut en annan sökväg till filen¤".ToTranslatable(), MenuGroupId.Empty, 1, "Peka ut en annan sökväg till filen¤".ToTranslatable(), (h) => idService.Instance.ChangeFile(h)));

        return menuItems;
    }

    ITryResult<IWpfMenuAction> IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetDefaultAction(
        ApplicationMenuContextId applicationMenuContext, SeldavioDocument.DocumentHandle dataContext)
    {
        // Fail means this provider offers no default action for any context or handle.
        return TryResult<IWpfMenuAction>.Fail;
    }

    private sealed class MenuItem : WpfContextMenuItemBase<SeldavioDocument.DocumentHandle>
    {
        public MenuItem(TString text, MenuGroupId groupId, int sortOrder, TString description, Action<SeldavioDocument.DocumentHandle> action)
            : base(text, groupId, sortOrder, description, action)
        {
        }

        public override WpfMenuVisibilityEnum GetVisibility(SeldavioDocument.DocumentHandle dataContext)
        {
            // The item only applies to a missing file, so an existing file or an absent handle
            // hides it rather than showing it disabled.
            if (dataContext is null || dataContext.FileHandle.Exists) return WpfMenuVisibilityEnum.Hidden;

            return WpfMenuVisibilityEnum.Enabled;
        }
    }
}
