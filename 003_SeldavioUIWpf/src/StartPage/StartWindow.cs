/*
 * Builds the start window in code as a two-column grid. The navigation bar sits in an auto-width
 * column and a content host fills the rest. Callers replace the navigation items and the shown
 * control through SetNavigation and SetContent, and can hide the bar through NavigationVisible.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Services;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Resources;

namespace Seldavio.UI.Wpf.StartPage;

/// <summary>
/// Programmets huvudfönster: navigeringsfältet till vänster och startsidans aktuella innehåll,
/// så som <see cref="StartPageContentService"/> lämnar dem.
/// </summary>
public sealed class StartWindow : Window
{
    private readonly IUserHostVariableService userHostVariableService;
    private readonly CeNavigationBar navigationBar;
    private readonly ContentControl content;

    public StartWindow(IUserHostVariableService userHostVariableService)
    {
        this.userHostVariableService = userHostVariableService;
        Title = "SELDAVIO";
        Width = 1280;
        Height = 800;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;

        var grid = new Grid();
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        // The star column takes all the width that the navigation bar leaves.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        navigationBar = grid.AddElement(new CeNavigationBar(new[] { ImageResources.GetBitmap(ImageEnum.SeldavioLogo) }), 0, 0);
        // The host itself takes no keyboard focus, so focus goes to the control placed inside it.
        content = grid.AddElement(new ContentControl { Focusable = false }, 1, 0);
        Content = grid;
    }

    public bool NavigationVisible
    {
        get => navigationBar.Visibility == Visibility.Visible;
        // SetVisibility(false) collapses the bar, so the auto column shrinks to nothing and the
        // content fills the window.
        set => navigationBar.SetVisibility(value);
    }

    public void SetNavigation(IReadOnlyList<INavbarItem> items) => navigationBar.Set(items);

    public void SetContent(Control control) => content.Content = control;
}
