/*
 * Supplies the right-click menu for the risk item editor. The menu source holds a single paste
 * entry whose header is translated each time the source is requested. The base class renders each
 * entry by copying that header onto a WPF menu item.
 */
using System;
using System.Windows.Controls;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;

namespace Seldavio.Risks.Editor {
	[AutoRegister]
	public sealed class RiskItemContextItemService : WpfContextMenuServiceBase<IRiskItemContextMenu>,
	                                                 IRiskItemContextItemService {
		public RiskItemContextItemService(IC<IUITranslator> translator) {
			this.translator = translator;
		}

		protected override void FormatMenuItem(MenuItem menuItem, IRiskItemContextMenu data) {
			menuItem.Header = data.Header;
		}

		IWpfContextMenuSource<IRiskItemContextMenu> IRiskItemContextItemService.GetContextMenuSource(
			IRiskItemEditorController controller
		) {
			return new FixedWpfContextMenuSource<IRiskItemContextMenu>(
				[
					new Menu("Klistra in¤".ToTranslatable().Translate(translator.Instance),
						RiskItemContextMenuAction.Paste)
				]
			);
		}

		/// <summary>
		/// Entries report themselves as never being separators, so the only state that varies
		/// between entries is the header text and the action.
		/// </summary>
		private sealed record Menu(string Header, RiskItemContextMenuAction Action) : IRiskItemContextMenu {
			public bool IsSeparator => false;
		}

		private readonly IC<IUITranslator> translator;
	}
}
