/*
 * Defines the built-in menu groups of provider "common" and hands them out through
 * IMenuGroupProvider as one fixed list. File, Settings and start-page navigation sit at the top
 * level (parent MenuGroupId.Empty), while New, Import and Migrate are children of File.
 */
using System.Collections.Generic;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.UserFunctions;
[AutoRegister]
public class CommonMenuGroups : IMenuGroupProvider
{
	string IProvider.ProviderId => ID;
	private const string ID = "common";

	public static readonly WpfMenuGroup FILE = new(new MenuGroupId(ID, "file"), "Arkiv¤".ToTranslatable(), null, MenuGroupId.Empty, 0);
	/// <summary>
	/// Within File, the sort orders place New (1 000) ahead of Import (10 000) and Migrate (11
	/// 000).
	/// </summary>
	public static readonly WpfMenuGroup FILE_IMPORT = new(new MenuGroupId(ID, "import"), "Importera¤".ToTranslatable(), null, FILE.Id, 10_000);
	public static readonly WpfMenuGroup FILE_MIGRATE = new(new MenuGroupId(ID, "migrate"), "Importera¤".ToTranslatable(), null, FILE.Id, 11_000);
	public static readonly WpfMenuGroup NEW = new(new MenuGroupId(ID, "new"), "Nytt¤".ToTranslatable(), null, FILE.Id, 1_000);
	/// <summary>
	/// Settings and start-page navigation share sort order 8 000 at the top level.
	/// </summary>
	public static readonly WpfMenuGroup SETTINGS = new(new MenuGroupId(ID, "settings"), "Inställningar¤".ToTranslatable(), null, MenuGroupId.Empty, 8_000);
	public static readonly WpfMenuGroup START_PAGE_NAVIGATION = new(new MenuGroupId(ID, "startPagenave"), "Startside-navigation¤".ToTranslatable(), null, MenuGroupId.Empty, 8_000);

	private static readonly IReadOnlyList<WpfMenuGroup> groups = new[] { FILE, FILE_IMPORT, NEW, SETTINGS, START_PAGE_NAVIGATION, FILE_MIGRATE };

	IReadOnlyList<WpfMenuGroup> IMenuGroupProvider.GetMenuGroups()
	{
		return groups;
	}
}
