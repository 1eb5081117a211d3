/*
 * Supplies one menu entry for the start page that opens the user data editor. Every other menu
 * context gets an empty list, and there is never a default action. The editor dependency comes in
 * through the constructor, and its Instance property is only read when the entry is clicked.
 */
using Seldavio.Document.Model;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.UserFunctions;
using System;
using System.Collections.Generic;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio
{
	[AutoRegister]
	public sealed class UserDataMenuProvider : IWpfMenuProvider<SeldavioDocument.DocumentHandle>, IWpfMenuProvider, IProvider
	{
		private IC<IUserDataEditor> userDataEditor;

		public UserDataMenuProvider(IC<IUserDataEditor>  settingsEditor)
        {
			userDataEditor = settingsEditor;
        }


		private
		const String ID = "UserDataMenuProvider";
		string IProvider.ProviderId => ID;


        ITryResult<IWpfMenuAction> IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetDefaultAction(
            ApplicationMenuContextId applicationMenuContext,
            SeldavioDocument.DocumentHandle dataContext)
        {
			return TryResult<IWpfMenuAction>.Fail;
        }

        IReadOnlyList<IWpfMenuItem<SeldavioDocument.DocumentHandle>> IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetItems(
            ApplicationMenuContextId applicationMenuContext)
        {
			// Only the start page context, as matched by ApplicationMenuContextIdComparer, gets
			// the entry.
			if (ApplicationMenuContextIdComparer.Instance.Equals(CommonApplicationContext.START_PAGE, applicationMenuContext) )
            {
				return new WpfMenuItemNoDataContext<SeldavioDocument.DocumentHandle>(
						"Listor¤".ToTranslatable(),
						CommonMenuGroups.SETTINGS.Id,
						500,
						WpfMenuVisibilityEnum.Enabled,
						new WpfMenuAction(()=>
			{
				// The action returns this deferred at once and completes it with the empty value
				// only when the callback registered with AddFinal on the editor's result runs.
				Deferred<ZenonEmpty> r = new Deferred<ZenonEmpty>();
				userDataEditor.Instance.OpenEditUserData(false, null)
				.AddFinal(() =>
				{
					r.Complete(ZenonEmpty.Empty);
				});
				return r;
			}),
						TString.Empty,
						null).ToSingleElementArray();
		}
			// Any other context yields the shared empty list.
			return EmptyList<IWpfMenuItem<SeldavioDocument.DocumentHandle>>.Value;
	}
	}
}
