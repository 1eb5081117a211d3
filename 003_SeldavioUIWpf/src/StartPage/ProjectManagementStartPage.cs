/*
 * Composes the documents start page from three parts: the open-and-create buttons and the
 * templates stacked vertically, plus the recent-projects list, arranged in a two-column grid. It
 * forwards language updates to all three parts and list refreshes only to the recent-projects
 * part. As start-page content it supplies fixed navigation-bar settings and returns itself as the
 * control.
 */
using Seldavio.UI.Wpf.ClientStatus;

namespace Seldavio.UI.Wpf.StartPage;

using Seldavio.Document.Model;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.UserFunctions;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// A WPF element providing an overview for managing projects.
/// </summary>
public sealed class ProjectManagementStartPage : PageElementContentControlBase, IStartPageContent
{
    /// <summary>
    /// Combines the provider's ID with a fixed item key, so every instance reports the same page
    /// ID.
    /// </summary>
    static readonly StartPageContentId pageId = new StartPageContentId(ProjectsManagementStartPageProvider.ID, "projects");

    private readonly IUITranslator translator;

    private readonly RecentProjectsOnStartPage recentProjectsOnStartPage;

    private OpenAndCreateOnStartPage? buttons;

    private readonly TemplatesOnStartPage templates;

    private static readonly ILogger logger = Logger.GetLogger<ProjectManagementStartPage>();

    StartPageContentId IStartPageContent.PageId { get => pageId; }

    /// <summary>
    /// Knapparna för att skapa och öppna dokument och mallarna till vänster, de senaste dokumenten till höger.
    /// </summary>
    public ProjectManagementStartPage(SeldavioDocument.IDocumentService documentService, IDispatcher dispatcher, IEditorWindowService editorWindowService, IWorkManager workManager,
        IWpfMenuManager menuManager, IUITranslator translator, IWpfMenuToControlBinderFactory menuBinderFactory, IUserHostVariableService userHostVariableService)
    {
        this.translator = translator;
        // The buttons are built from the menus the menu manager holds for the start-page context.
        this.buttons = new OpenAndCreateOnStartPage(translator, menuManager.GetMenues<SeldavioDocument.DocumentHandle>(CommonApplicationContext.START_PAGE));
        this.templates = new TemplatesOnStartPage(translator, dispatcher, userHostVariableService);
        this.recentProjectsOnStartPage = new RecentProjectsOnStartPage(documentService, dispatcher, workManager, translator, editorWindowService, menuManager, menuBinderFactory);

        var grid = new Grid();
        // The Auto column sizes to its content and the Star column takes all remaining width.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        var left = grid.AddElement(new StackPanel { Orientation = Orientation.Vertical }, 0, 0);
        left.Add(this.buttons);
        left.Add(this.templates);
        grid.AddElement(this.recentProjectsOnStartPage, 1, 0);
        this.Content = grid;
    }

    public void UpdateLanguage()
    {
        this.buttons?.UpdateLanguage();
        this.templates?.UpdateLanguage();
        this.recentProjectsOnStartPage.UpdateLanguage();
    }

    public string Title
    {
        // Translated on every read, so the title follows the current language without caching.
        get => "Dokument¤plural".ToTranslatable().Translate(this.translator);
    }

    public void RefreshList()
    {
        // Only the recent-projects list is refreshed; the buttons are rebuilt only through
        // UpdateLanguage.
        this.recentProjectsOnStartPage.RefreshList();
    }

    #region IStartPageContent

    bool IStartPageContent.HasChangeIndicator => false;

    bool IStartPageContent.VisibleInNavBar => true;

    int IStartPageContent.NavbarSortOrder => 1;

    string IStartPageContent.NavbarTitle => "Dokument¤plural".ToTranslatable().Translate(this.translator);

    Imaging.IIcon? IStartPageContent.NavbarIcon => null;

    Controls.NavbarAlignmentEnum IStartPageContent.NavbarAlignment => Controls.NavbarAlignmentEnum.Top;

    IDeferred<System.Windows.Controls.Control> IStartPageContent.GetControl()
    {
        // Wraps this already-built instance, so every call hands back the same control.
        return new Deferred<System.Windows.Controls.Control>(this);
    }

    bool IStartPageContent.QueryLeave()
    {
        // Leaving this page is never blocked.
        return true;
    }

    #endregion
}
