/*
 * Adds a single "copy" context-menu entry for document handles, but only when the menu is
 * requested for the start page's recent-projects list. Selecting the entry passes the handle to
 * the document service's Copy. The entry is enabled only when the handle exists and its file is
 * still present on disk. No default action is offered in any context.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.UserFunctions;
using Seldavio.UI.Wpf.Imaging;

namespace Seldavio.StartPage;
using System;
using System.Collections.Generic;


[AutoRegister]
public sealed class CopyDocumentMenuProvider : IWpfMenuProvider<DocumentHandle>
{
    /// <summary>
    /// Reached through Instance only when the menu action runs, not in the constructor.
    /// </summary>
    private readonly IC<IDocumentService> documentService;

    private const string ID = nameof(CopyDocumentMenuProvider);

    public CopyDocumentMenuProvider(IC<IDocumentService> documentService)
    {
        this.documentService = documentService;
    }

    string IProvider.ProviderId => ID;

    /// <summary>
    /// Every other context gets an empty list, so the entry appears only among recent projects.
    /// </summary>
    IReadOnlyList<IWpfMenuItem<DocumentHandle>> IWpfMenuProvider<DocumentHandle>.GetItems(ApplicationMenuContextId applicationMenuContext)
    {
        var result = new List<IWpfMenuItem<DocumentHandle>>();

        if (ApplicationMenuContextIdComparer.Instance.Equals(applicationMenuContext, CommonApplicationContext.START_PAGE_RECENT_PROJECTS))
        {
            // The text and the description are the same translatable string. The sort order is
            // 1000 and there is no menu group.
            result.Add(new DocHandleItem("Skapa kopia¤".ToTranslatable(),
                                         MenuGroupId.Empty,
                                         1000,
                                         "Skapa kopia¤".ToTranslatable(),
                                         h =>
                                         {
                                             documentService.Instance.Copy(h);
                                         }));
        }

        return result;
    }

    ITryResult<IWpfMenuAction> IWpfMenuProvider<DocumentHandle>.GetDefaultAction(ApplicationMenuContextId applicationMenuContext, DocumentHandle dataContext)
    {
        // Fails in every context, so no action runs without an explicit menu choice.
        return TryResult<IWpfMenuAction>.Fail;
    }

    private sealed class DocHandleItem : WpfContextMenuItemBase<DocumentHandle>
    {
        public DocHandleItem(TString text, MenuGroupId groupId, int sortOrder, TString description, Action<DocumentHandle> action)
            : base(text, groupId, sortOrder, description, action)
        {
        }

        public override WpfMenuVisibilityEnum GetVisibility(DocumentHandle dataContext)
        {
            // A null handle, or a handle whose file has been deleted or moved, shows the entry
            // disabled rather than hidden.
            return dataContext != null && dataContext.FileHandle.Exists ? WpfMenuVisibilityEnum.Enabled : WpfMenuVisibilityEnum.Disabled;
        }
    }
}
