/*
 * Auto-registered provider that builds one ProjectManagementStartPage on demand and keeps it
 * current in response to application events. The page is created on the first GetContent call,
 * using the Instance of each injected holder at that moment, and the same object is returned
 * afterwards. Language changes, license changes and document lifecycle events reach the page only
 * once it exists, so events arriving before the first GetContent are ignored.
 */
namespace Seldavio.UI.Wpf.StartPage;

using System.Collections.Generic;
using System.IO;
using Seldavio.Document.Model;
using Seldavio.Globalization;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.UserFunctions;

/// <summary>
/// A <see cref="IStartPageContentProvider"/> implementation that provides
/// <see cref="ProjectManagementStartPage"/> (<see cref="IStartPageContent"/> implementation)
/// to <see cref="ShellApplicationMainPage"/>
/// </summary>
[AutoRegister]
public sealed class ProjectsManagementStartPageProvider : IStartPageContentProvider, ISeldavioDocumentLifecycleListner, IUserLanguageChangeListner, ILicenseStateChangedListner
{
    /// <summary>
    /// Also used as the provider part of the page's StartPageContentId.
    /// </summary>
    internal const string ID = "ProjectsManagementStartPageProvider";

    private IC<IDispatcher> dispatcher;

    private IC<SeldavioDocument.IDocumentService> documentService;

    private IC<IEditorWindowService> editorWindowService;

    private IC<IWorkManager> workManager;

    private IC<IWpfMenuManager> menuManager;

    private IC<IWpfMenuToControlBinderFactory> menuBinderFactory;

    private IC<IUITranslator> translator;

    private IC<IUserHostVariableService> userHostVariableService;

    /// <summary>
    /// Null until GetOrCreateContent runs; every event handler checks for null before using it.
    /// </summary>
    private ProjectManagementStartPage? content;

    public ProjectsManagementStartPageProvider(
        IC<IDispatcher> dispatcher,
        IC<SeldavioDocument.IDocumentService> documentService,
        IC<IEditorWindowService> editorWindowService,
        IC<IWorkManager> workManager,
        IC<IWpfMenuManager> menuManager,
        IC<IWpfMenuToControlBinderFactory> menuBinderFactory,
        IC<IUITranslator> translator,
        IC<IUserHostVariableService> userHostVariableService
        )
    {
        this.dispatcher = dispatcher;
        this.documentService = documentService;
        this.editorWindowService = editorWindowService;
        this.workManager = workManager;
        this.menuManager = menuManager;
        this.menuBinderFactory = menuBinderFactory;
        this.translator = translator;
        this.userHostVariableService = userHostVariableService;
    }

    int IUserLanguageChangeListner.SortOrder { get => int.MaxValue; }

    void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
    {
        this.content?.UpdateLanguage();
    }

    void ILicenseStateChangedListner.LicenseStateChanged()
    {
        // Unlike the language handler, this routes the update through the dispatcher's Invoke
        // rather than calling the page directly.
        this.dispatcher.Instance.Invoke(() => { this.content?.UpdateLanguage(); });
    }

    private ProjectManagementStartPage GetOrCreateContent()
    {
        if (this.content is null)
        {
            // Each dependency is resolved through its Instance here, at first use, not in the
            // constructor.
            this.content = new ProjectManagementStartPage(this.documentService.Instance, this.dispatcher.Instance, this.editorWindowService.Instance, this.workManager.Instance, this.menuManager.Instance, this.translator.Instance, this.menuBinderFactory.Instance, this.userHostVariableService.Instance);
        }
        return this.content;
    }

    void ISeldavioDocumentLifecycleListner.EditorWindowClosed(SeldavioDocument.DocumentHandle documentHandle)
    {
        // Closing a document window refreshes the recent-projects list, as do window opening and
        // RecentProjectsChanged.
        this.content?.RefreshList();
    }

    void ISeldavioDocumentLifecycleListner.EditorWindowOpened(IEditorWindow editorWindow)
    {
        this.content?.RefreshList();
    }

    IReadOnlyList<IStartPageContent> IStartPageContentProvider.GetContent()
    {
        // Always a one-element list holding the cached page.
        return this.GetOrCreateContent().ToSingleElementArray();
    }

    void ISeldavioDocumentLifecycleListner.RecentProjectsChanged()
    {
        this.content?.RefreshList();
    }
}
