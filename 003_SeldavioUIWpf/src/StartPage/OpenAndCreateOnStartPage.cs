/*
 * Builds the start page's column of action buttons from the menu items registered for three menu
 * groups: new, open and import. Each group becomes a block with an optional translated sub-header
 * and one rich button per shown item, sorted by SortOrder. Items reporting Disabled still appear,
 * dimmed and unclickable, while any other non-Enabled visibility hides them. The whole panel is
 * rebuilt on construction and on every language change, because texts are translated only when the
 * buttons are created.
 */
namespace Seldavio.UI.Wpf.StartPage;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Document.Model;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.UserFunctions;

/// <summary>
/// A WPF element that shows <see cref="CommonMenuGroups.NEW" />, <see cref="CommonMenuGroups.FILE" />, and <see cref="CommonMenuGroups.FILE_IMPORT" /> to the user
/// within the <see cref="UI.ShellApplication" />.
/// <br />
/// The menu items' <see cref="IWpfMenuItem{ContextT}.GetVisibility"/> are acknowledged and represented/hidden as needed.
/// <br />
/// The menu items' <see cref="IWpfMenuItem{ContextT}.GetAction"/> are executed when clicked.
/// </summary>
public sealed class OpenAndCreateOnStartPage : PageElementContentControlBase
{
    private readonly IUITranslator uITranslator;

    private readonly IWpfMenuContainer<SeldavioDocument.DocumentHandle> menuContainer;

    /// <summary>
    /// The only child container; ReloadContent empties and refills it, so nothing else should add
    /// to it.
    /// </summary>
    private readonly StackPanel stackPanel;

    public OpenAndCreateOnStartPage(IUITranslator uITranslator, IWpfMenuContainer<SeldavioDocument.DocumentHandle> menuContainer)
    {
        stackPanel = new StackPanel
        {
            Orientation = Orientation.Vertical,
            VerticalAlignment = VerticalAlignment.Bottom
        };
        this.Focusable = false;
        this.Content = stackPanel;

        this.uITranslator = uITranslator;
        this.menuContainer = menuContainer;
        // Must run after the translator and menu container are assigned, since ReloadContent reads
        // both.
        this.ReloadContent();
    }

    void ReloadContent()
    {
        // Appends one block for a menu group; a block with no shown items adds nothing, not even
        // its caption.
        void addBlock(IEnumerable<IWpfMenuItem<SeldavioDocument.DocumentHandle>> items, TString caption, IIcon? overrideIcon)
        {
            // Visibility is queried with a null context; anything other than Enabled or Disabled
            // drops the item.
            var elements = items
                .Where(x => new[] { WpfMenuVisibilityEnum.Enabled, WpfMenuVisibilityEnum.Disabled }.Contains(x.GetVisibility(null)))
                .OrderBy(x => x.SortOrder)
                .ToArray();

            if (elements.Length > 0)
            {
                if (!caption.IsNullOrEmpty())
                {
                    this.stackPanel.Children.Add(new CeTextBlock(CeVisualElement.StartPageSubHeader, caption.Translate(this.uITranslator)));
                }

                foreach (var item in elements)
                {
                    // When an override icon is given it replaces every item's own icon in this
                    // block, and all three calls below pass one.
                    var richButton = new CeRichButton()
                    {
                        Caption = item.Text.Translate(this.uITranslator),
                        Text = item.Description.Translate(this.uITranslator),
                        Image = overrideIcon ?? item.Icon,
                        IsEnabled = item.GetVisibility(null) == WpfMenuVisibilityEnum.Enabled,
                        Opacity = item.GetVisibility(null) == WpfMenuVisibilityEnum.Disabled ? 0.4 : 1
                    };
                    this.stackPanel.Children.Add(richButton);

                    richButton.Click += (s, e) =>
                    {
                        // The action is requested at click time, not when the button is built; a
                        // failed result makes the click do nothing.
                        var action = item.GetAction(null);
                        if (action.Success)
                        {
                            action.Value.Execute();
                        }
                    };
                }
            }
        }

        var stackPanelStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.StartPageSubHeader);

        // Clearing first keeps a rerun from UpdateLanguage from duplicating buttons; the old
        // buttons and their click handlers leave the panel with it.
        this.stackPanel.Children.Clear();
        addBlock(this.menuContainer.Items.Where(x => IdComparer<MenuGroupId>.Instance.Equals(x.GroupId, CommonMenuGroups.NEW.Id)), "Skapa nytt dokument¤".ToTranslatable(), IconResources.GetIcon(IconEnum.Add));
        addBlock(this.menuContainer.Items.Where(x => IdComparer<MenuGroupId>.Instance.Equals(x.GroupId, CommonMenuGroups.FILE.Id)), "Öppna dokument¤".ToTranslatable(), IconResources.GetIcon(IconEnum.OpenFile));
        // Import items get no sub-header because the caption is empty.
        addBlock(this.menuContainer.Items.Where(x => IdComparer<MenuGroupId>.Instance.Equals(x.GroupId, CommonMenuGroups.FILE_IMPORT.Id)), TString.Empty, IconResources.GetIcon(IconEnum.ImportFile));
    }

    public void UpdateLanguage()
    {
        this.ReloadContent();
    }
}
