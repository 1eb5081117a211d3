/*
 * Common base for menu items that stores text, description, sort order and group id and exposes
 * them through IWpfMenuItem, leaving visibility, action and data-context sensitivity to
 * subclasses. Shortcut keys and tooltip are always null.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Imaging;

namespace Seldavio.UI.Wpf.UserFunctions;

public abstract class WpfMenuItemBase<TDataContext> : IWpfMenuItem<TDataContext>
{
	TString IWpfMenuItem<TDataContext>.Text => text;
	private TString text;
	private int sortOrder;
	private TString description;
	private readonly MenuGroupId groupId;

	object IWpfMenuItem<TDataContext>.ShortcutKeys => null!;
	object IWpfMenuItem<TDataContext>.ToolTip => null!;
	MenuGroupId IWpfMenuItem<TDataContext>.GroupId => groupId;
	public IIcon? Icon { get; set; }
	int IWpfMenuItem<TDataContext>.SortOrder => sortOrder;

	protected WpfMenuItemBase(TString text, MenuGroupId groupId, int sortOrder, TString description)
	{
		this.text = text;
		this.sortOrder = sortOrder;
		this.description = description;
		// A null group id becomes Empty, which places the item at the top level.
		this.groupId = groupId ?? MenuGroupId.Empty;
	}

	TString IWpfMenuItem<TDataContext>.Description => this.description;

	public abstract bool IsDataContextSensitive { get; }

	public abstract WpfMenuVisibilityEnum GetVisibility(TDataContext dataContext);
	public abstract ITryResult<IWpfMenuAction> GetAction(TDataContext dataContext);
}
