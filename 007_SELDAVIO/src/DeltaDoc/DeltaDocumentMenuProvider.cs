/*
 * Supplies the document menu entries for the start page, choosing them by the application menu
 * context passed to GetItems. The recent-projects context gets an item that opens the folder of a
 * document handle. The start page context gets import, open, guide and one new-document item per
 * creatable schema. Every document action is wrapped in ResolveDeltaDocAndShowAction, which runs a
 * document-service function through the query service and shows any returned editor content in an
 * editor window. Import and new-document items check the license lock at click time and return a
 * failed result when it is not verified.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Licenses;
using Seldavio.Licensing;
using Seldavio.Services;
using Seldavio.Services.License;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.UserFunctions;
using Seldavio.UI.Wpf.Wizards;
using Seldavio.UI.Wpf.Wizards.CreateDocument;
using Seldavio.UI.Wpf.Wizards.UI;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

#pragma warning disable IDE1006
#pragma warning disable IDE0130
namespace Seldavio.DeltaDoc
{
	/// <summary>
	/// Menu provider for DocumentHandle items; the service handles are IC wrappers read through
	/// Instance each time an item is built or run, not when the provider is constructed.
	/// </summary>
	[AutoRegister]
	public sealed class DeltaDocumentMenuProvider : IWpfMenuProvider<SeldavioDocument.DocumentHandle>, IWpfMenuProvider, IProvider
	{
		private static readonly ILogger logger = Logger.GetLogger<DeltaDocumentMenuProvider>();
		private readonly IC<IDocumentService> documentService;
		private readonly IC<IQueryService> questionResolver;
		private readonly IC<IRiskItemsSchemaManager> schemaManager;
		private readonly IC<IRiskItemTypeManager> riskItemTypeManager;
		private readonly IC<IEditorWindowService> editorWindowService;
		private readonly IC<ILockVerificationService> lockVerificationService;
		/// <summary>
		/// Returned as the provider id, so it must stay unique among registered providers.
		/// </summary>
		private const string ID = "deltaDocumentMenu";
		
		public DeltaDocumentMenuProvider(
			IC<IQueryService> questionResolver,
			IC<IDocumentService> documentService, IC<IEditorWindowService> editorWindowService,
			IC<IRiskItemsSchemaManager> schemaManager, IC<ILockVerificationService> lockVerificationService, IC<IRiskItemTypeManager> riskItemTypeManager, IRuntimeConfigurationManager runtimeConfigurationManager, ILicenseSettingsService licenseSettingsService, ILicenseService licenseService
		)
		{
			this.questionResolver = questionResolver;
			this.documentService = documentService;
			this.schemaManager = schemaManager;
			this.lockVerificationService = lockVerificationService;
			this.riskItemTypeManager = riskItemTypeManager;
			this.editorWindowService = editorWindowService;
		}
		
		string IProvider.ProviderId { get { return ID; } }
		
		IReadOnlyList<IWpfMenuItem<SeldavioDocument.DocumentHandle>> IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetItems(
			ApplicationMenuContextId applicationMenuContext
		)
		{
			var list = new List<IWpfMenuItem<SeldavioDocument.DocumentHandle>>();
			
			// The two context checks are independent ifs, so a context matching neither gives an
			// empty list.
			if (ApplicationMenuContextIdComparer.Instance.Equals(
					applicationMenuContext, CommonApplicationContext.START_PAGE_RECENT_PROJECTS)
			)
			{
				list.Add(new DocHandleItem(
					"Öppna filens placering¤".ToTranslatable(),
					MenuGroupId.Empty,
					100,
					"Öppnar mappen där filen är placerad (i Windowsutforskaren)¤".ToTranslatable(),
					doc => {
						try
						{
							// Only a real file has a folder to open; otherwise the click does
							// nothing.
							if (doc.FileHandle.IsRealFile)
							{
								Process.Start(doc.FileHandle.DirectoryName);
							}
						}
						catch (Exception ex) {
							// A failure to start the folder process is logged and swallowed, so
							// the menu click never throws.
							logger.Error(ex);
						}
					}
				));
			}
			
			if (ApplicationMenuContextIdComparer.Instance.Equals(
					applicationMenuContext, CommonApplicationContext.START_PAGE)
			)
			{
				list.Add(new WpfMenuItemNoDataContext<SeldavioDocument.DocumentHandle>(
					TString.Join(string.Empty, new[] { "Importera dokument¤".ToTranslatable(), "...".DontTranslate() }),
					CommonMenuGroups.FILE_IMPORT.Id,
					0,
					default,
					new ResolveDeltaDocAndShowAction(
						this.documentService.Instance,
						questionResolver.Instance,
						editorWindowService.Instance,
						documentService.Instance,
						(dd, a) => lockVerificationService.Instance.LockVerified ? dd.ImportFile(a) : OperationResultExtensions.AsFail<IEditorContent>("Den här funktionen är inte tillgänglig utan giltig licens. Kontakta Seldavio för att uppdatera din licensinformation.¤")
						),
					FixLater.Get<string>("Importera en fil skapad i tidigare versioner av SELDAVIO¤", null).ToTranslatable(),
					null
				));
				
				list.Add(new WpfMenuItemNoDataContext<SeldavioDocument.DocumentHandle>(
					TString.Join(string.Empty, new[] { "Öppna¤".ToTranslatable(), "...".DontTranslate() }),
					CommonMenuGroups.FILE.Id,
					0,
					default,
					new ResolveDeltaDocAndShowAction(this.documentService.Instance, questionResolver.Instance, editorWindowService.Instance, documentService.Instance, (dd, a) => dd.SelectAndOpenFile(a)),
					TString.Empty,
					null
				));
				
				// The same GetGuideVisibility is passed once as a current value and once as a
				// delegate, so visibility can be recomputed later.
				var guideMenu = new WpfMenuItemNoDataContext<SeldavioDocument.DocumentHandle>(
					"Guide¤".ToTranslatable(),
					CommonMenuGroups.NEW.Id,
					0,
					GetGuideVisibility(),
					new ResolveDeltaDocAndShowAction(documentService.Instance, questionResolver.Instance, editorWindowService.Instance, documentService.Instance, (dd, a) => {
						// Wizard construction and the push onto the start page stack go through
						// the dispatcher, since this callback may run off the UI thread.
						SeldavioServices.Get<IDispatcher>().Invoke(() => {
							var data = new NewDocumentWizardData(documentService.Instance, schemaManager.Instance, riskItemTypeManager.Instance);
							var w = SeldavioServices.Get<IWizardManager>().GetWizard(data);
							var content = SeldavioServices.Get<IWizardUIFactory>().GetStartPageContent(w);
							SeldavioServices.Get<IStartPageContentService>().AddToStack(content);
						});
						
						// The wizard replaces an editor window, so the action always reports
						// failure; ResolveDeltaDocAndShowAction then completes its deferred
						// without calling CreateAndShow.
						return OperationResult<SeldavioDocument.IEditorContent>.GetFail();
					}),
					"Få vägledning för bedömning av modifikation eller val av dokumentation¤".ToTranslatable(),
					GetGuideVisibility
				);
				
				list.Add(guideMenu);
				
				// Items are added in ascending SortOrder, and all of them share group NEW with
				// sort order 0. For example, schemas with SortOrder 2, 1 and 3 appear as 1, 2, 3.
				foreach (var item in schemaManager.Instance.GetCreatable().OrderBy(x => x.SortOrder))
				{
					list.Add(new WpfMenuItemNoDataContext<SeldavioDocument.DocumentHandle>(
						item.DisplayName,
						CommonMenuGroups.NEW.Id,
						0,
						GetMachineRegulationVisibility(item.Id),
						new ResolveDeltaDocAndShowAction(
							this.documentService.Instance,
							questionResolver.Instance,
							editorWindowService.Instance,
							documentService.Instance,
							(dd, a) =>
								lockVerificationService.Instance.LockVerified
									? dd.New(item.Id, a, item.InitialSchemaState)
									: OperationResultExtensions.AsFail<IEditorContent>("Den här funktionen är inte tillgänglig utan giltig licens. Kontakta Seldavio för att uppdatera din licensinformation.¤")
						),
						item.Description,
						() => GetMachineRegulationVisibility(item.Id)
						));
				}
			}
			return list;
		}
		
		/// <summary>
		/// Currently returns Enabled for every schema id; it serves as both the initial visibility
		/// and the refresh callback.
		/// </summary>
		private WpfMenuVisibilityEnum GetMachineRegulationVisibility(
			IRiskItemsSchemaId riskItemsSchemaId
		)
		{
		
			return WpfMenuVisibilityEnum.Enabled;
		}
		
		private WpfMenuVisibilityEnum GetGuideVisibility()
		{
			return WpfMenuVisibilityEnum.Enabled;
		}

		/// <summary>
		/// No context has a default action, so callers always receive a failed TryResult.
		/// </summary>
		ITryResult<IWpfMenuAction> IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetDefaultAction(
			ApplicationMenuContextId applicationMenuContext, SeldavioDocument.DocumentHandle dataContext
		)
		{
			return TryResult<IWpfMenuAction>.Fail;
		}

		/// <summary>
		/// Context menu item that runs an action on the document handle it is shown for.
		/// </summary>
		private sealed class DocHandleItem : WpfContextMenuItemBase<SeldavioDocument.DocumentHandle>
		{
			public DocHandleItem(TString text, MenuGroupId groupId, int sortOrder, TString description, Action<SeldavioDocument.DocumentHandle> action)
				: base(text, groupId, sortOrder, description, action) { }

			public override WpfMenuVisibilityEnum GetVisibility(SeldavioDocument.DocumentHandle dataContext)
			{
				// A null handle hides the item entirely, so the action is never invoked without a
				// document.
				return (dataContext != null)
					? WpfMenuVisibilityEnum.Enabled
					: WpfMenuVisibilityEnum.HiddenAndInaccessible;
			}
		}

		/// <summary>
		/// Adapts a document-service function into a menu action that resolves questions first and
		/// then shows the result in an editor window.
		/// </summary>
		internal sealed class ResolveDeltaDocAndShowAction : IWpfMenuAction
		{
			/// <summary>
			/// Passed as the first argument to the function and may be null.
			/// </summary>
			private readonly IDocumentService? _parent;
			private readonly IQueryService _questionResolver;
			private readonly IEditorWindowService _editorWindowService;
			private readonly Func<IDocumentService, IAnswerCollection, OperationResult<SeldavioDocument.IEditorContent>> _func;

			public ResolveDeltaDocAndShowAction(
				IDocumentService? parent,
				IQueryService questionResolver,
				IEditorWindowService editorWindowService,
				IDocumentService documentService,
				Func<IDocumentService, IAnswerCollection, OperationResult<SeldavioDocument.IEditorContent>> func)
			{
				this._parent = parent;
				this._questionResolver = questionResolver;
				this._editorWindowService = editorWindowService;
				this._func = func;
			}

			/// <summary>
			/// The returned deferred completes when the window has been shown, or as soon as the
			/// operation fails. It errors if the query pipeline errors.
			/// </summary>
			IDeferred<ZenonEmpty> IWpfMenuAction.Execute()
			{
				var deferred = new Deferred<ZenonEmpty>();

				// The query service supplies the answer collection to the function; the function's
				// result decides whether a window is opened.
				this._questionResolver.TryCompleteOperation(
					a => this._func(this._parent, a))
					.AddCallback(res => {
						if (res.Success) {
							// Completion waits for the final of CreateAndShow, so the caller only
							// continues once the window step has ended.
							this._editorWindowService.CreateAndShow(res.Value)
								.AddFinal(x => deferred.Complete(ZenonEmpty.Empty));
						}
						else {
							deferred.Complete(ZenonEmpty.Empty);
						}
					})
					.AddErrback((Exception ex) => deferred.Error(ex));
				return deferred;
			}
		}
	}
}
