/*
 * Builds the editor and interface settings page: language, change persistence mode, colour theme,
 * zoom, risk-tab detail level and image size. The provider lazily creates a single Page and
 * forwards language and scale notifications to it once it exists. Each GetContent call builds a
 * fresh Content that lays its controls out on a WPF grid and holds the user's pending choices in
 * fields. The host reads IsDirty to detect edits and calls AppendTransaction to queue a commit
 * action for each changed value, with a rollback that restores the value read just before. Zoom is
 * different: it is applied directly through the scale service after a short debounce rather than
 * through the transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Seldavio.Data.Contract;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Risks;
using Seldavio.Services;
using Seldavio.Services.Settings;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio
{
	[AutoRegister]
	[RefactorNote("namespace matchar inte sökvägen till denna fil")]
	public sealed class EditorAndUISettingPageProvider : ISettingsPageProvider, IUserLanguageChangeListner, IScaleChangeListner
	{
		public EditorAndUISettingPageProvider(IC<IUserLanguagePreferences> userLanguagePreferences,
			IC<IUITranslator> translator, IC<ITranslatorManager> translatorManager,
			IC<IPersistenceModeSettings> persistenceModeSettings,
			IC<IVisualThemeManager> visualThemeManager,
			IC<IMessageViewer> messageViewer,
			IC<IRiskViewUISettings> riskViewUiSettings,
			IC<IDispatcher> dispatcher,
			IC<IImageViewSettings> imageViewSettings,
			IC<ISuspendableInformationService> suspendableInformationService) 
		{
			// The page is built on first access only, so dependency instances are resolved then
			// and not at registration. It is wrapped in a one-element list because GetPages
			// returns a list, and the listeners below reach it with First().
			page = new Lazy<IReadOnlyList<Page>>(()
				=> new Page(userLanguagePreferences.Instance, translator.Instance, translatorManager.Instance,
					persistenceModeSettings.Instance,
					visualThemeManager.Instance,
					messageViewer.Instance,
					riskViewUiSettings.Instance,
					dispatcher.Instance,
					suspendableInformationService.Instance, imageViewSettings.Instance).ToSingleElementArray());
		}
		
		int IUserLanguageChangeListner.SortOrder => 100;
		IReadOnlyList<ISettingsPage> ISettingsPageProvider.GetPages()
			=> page.Value;

		/// <summary>
		/// Skips the notification while the page has not been created yet, so a scale change never
		/// forces the page and its dependencies into existence.
		/// </summary>
		void IScaleChangeListner.ScaleUpdated(double scale)
		{
			if (page.IsValueCreated)
			{
				page.Value.First().ScaleUpdated();
			}
		}

		/// <summary>
		/// Like ScaleUpdated, this does nothing until the page exists. Content built later reads
		/// the new language in its own constructor anyway.
		/// </summary>
		void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
		{
			if (page.IsValueCreated)
			{
				page.Value.First().UpdateLanguage(newLanguage);
			}
		}

		private readonly Lazy<IReadOnlyList<Page>> page;

		/// <summary>
		/// Holds the dependencies and creates a new Content each time the host asks for it. Only
		/// the most recent Content is kept, so language and scale updates reach just that one.
		/// </summary>
		private sealed class Page : ISettingsPage
		{
			public Page(IUserLanguagePreferences userLanguagePreferences,
				IUITranslator translator,
				ITranslatorManager translatorManager,
				IPersistenceModeSettings persistenceModeSettings,
				IVisualThemeManager visualThemeManager,
				IMessageViewer messageViewer,
				IRiskViewUISettings riskViewUISettings,
				IDispatcher dispatcher,
				ISuspendableInformationService suspendableInformationService,
				IImageViewSettings imageViewSettings)
			{
				this.userLanguagePreferences = userLanguagePreferences;
				this.translator = translator;
				this.persistenceModeSettings = persistenceModeSettings;
				this.visualThemeManager = visualThemeManager;
				this.messageViewer = messageViewer;
				this.riskViewUISettings = riskViewUISettings;
				this.imageViewSettings = imageViewSettings;
				this.dispatcher = dispatcher;
				this.translatorManager = translatorManager;
				this.suspendableInformationService = suspendableInformationService;
			}

			string ISettingsPage.Title => "Redigering¤".ToTranslatable().Translate(translator);
			int ISettingsPage.SortOrder => 1000;

			public void UpdateLanguage(LanguageEnum newLanguage)
			{
				currentContent?.UpdateLanguage(newLanguage);
			}

			public void ScaleUpdated()
			{
				currentContent?.UpdateScale();
			}

			/// <summary>
			/// Replaces currentContent on every call. Earlier Content instances stop receiving
			/// UpdateLanguage and UpdateScale from this page.
			/// </summary>
			ISettingsPageContent ISettingsPage.GetContent()
			{
				currentContent = new Content(userLanguagePreferences,
					translator,
					translatorManager,
					persistenceModeSettings,
					visualThemeManager,
					messageViewer,
					riskViewUISettings,
					imageViewSettings,
					dispatcher,
					suspendableInformationService);
				return currentContent;
			}

			private IUserLanguagePreferences userLanguagePreferences;
			private IUITranslator translator;
			private ITranslatorManager translatorManager;
			private IPersistenceModeSettings persistenceModeSettings;
			private IVisualThemeManager visualThemeManager;
			private IMessageViewer messageViewer;
			private IRiskViewUISettings riskViewUISettings;
			private IDispatcher dispatcher;
			private ISuspendableInformationService suspendableInformationService;
			private IImageViewSettings imageViewSettings;

			public Content currentContent;
		}

		/// <summary>
		/// One editing session of the page. Its constructor snapshots the stored settings into
		/// fields, and the combo callbacks overwrite those fields. Stored settings change only when
		/// the transaction's commit actions run.
		/// </summary>
		private sealed class Content : ISettingsPageContent, IDisposable
		{
			public Content(IUserLanguagePreferences userLanguagePreferences,
				IUITranslator translator,
				ITranslatorManager translatorManager,
				IPersistenceModeSettings persistenceModeSettings,
				IVisualThemeManager visualThemeManager,
				IMessageViewer messageViewer,
				IRiskViewUISettings riskViewUISettings,
				IImageViewSettings imageViewSettings,
				IDispatcher dispatcher,
				ISuspendableInformationService suspendableInformationService)
			{
				// Read once per Content. It decides whether the risk-tab row is created at all and
				// whether that setting takes part in IsDirty and AppendTransaction.
				this.showRiskViewMeasureDetailSettings = riskViewUISettings.DetailedViewAvailable;
				this.userLanguagePreferences = userLanguagePreferences;
				this.translator = translator;
				this.persistenceModeSettings = persistenceModeSettings;
				this.visualThemeManager = visualThemeManager;
				this.messageViewer = messageViewer;
				this.riskViewUISettings = riskViewUISettings;
				this.imageViewSettings = imageViewSettings;
				this.dispatcher = dispatcher;
				this.translatorManager = translatorManager;
				this.suspendableInformationService = suspendableInformationService;
				this.scaleService = SeldavioServices.Get<IScaleTransformService>();
				
				WpfStylist.VisualTheme.GetStyle(CeVisualElement.Label);
				WpfStylist.VisualTheme.GetStyle(CeVisualElement.StartPageSubHeader);

				contentControl = new ContentControl { VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch };
				this.grid = new Grid();
				// Columns 0 and 3 are fixed 20-pixel margins. Column 1 holds labels and column 2
				// holds editors, sharing the remaining width 30:80 with minimums of 260 and 300.
				// The first row is a fixed 16-pixel spacer.
				grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 20, MaxWidth = 20 });
				grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 260, Width = new GridLength(30, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 300, Width = new GridLength(80, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 20, MaxWidth = 20 });
				grid.RowDefinitions.Add(new RowDefinition { MinHeight = 16, MaxHeight = 16 });

				// Rows 1 to 8 size to their content with a 34-pixel minimum, and a final star row
				// takes leftover height. AddElement's arguments are column then row, so (2, 4) is
				// the editor cell of the zoom row.
				for (var i = 0; i < 8; i++)
				{
					grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), MinHeight = 34 });
				}

				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

				// Each language name is translated with that language's own translator, so every
				// entry shows its name in its own language. The last argument is true for
				// languages outside SupportedLanguages.
				var allLanguages = LanguageHelper.AllLanguages.Select(x =>
				{
					var name = LanguageHelper.GetLanguageName(x).Translate(translatorManager.GetTranslator(x));
					return new ComboItem(x.ToString(), name, LanuageUIHelper.GetFlag(x), !LanguageHelper.SupportedLanguages.Contains(x));
				}).ToArray();
				languageLabel = grid.AddElement(new CeTextBlock(CeVisualElement.Label, "Språk¤".ToTranslatable().Translate(translator)), 1, 1);
				
				language = userLanguagePreferences.GetLanguage();
				
				// Combo keys are LanguageEnum names. The callback parses the chosen key back and
				// throws if it is not an enum name, so every item key must match an enum value
				// exactly.
				languageCombo = grid.AddElement(new CeComboBox(allLanguages,
					showIcons: true,
					language.ToString(),
					key =>
					{
						if (!Enum.TryParse<LanguageEnum>(key, out var val))
						{
							throw new Exception("Cannot parse " + key + " to LanguageEnum");
						}

						this.language = val;
					})
				{
					IsEditable = false
				}, 2, 1);
				// Besides the selection callback that updates the pending language, this handler
				// shows a notice for some languages.
				this.languageCombo.SelectionChanged += LanguageCombo_SelectionChanged;
				persistenceLabel = grid.AddElement(new CeTextBlock(CeVisualElement.Label, "Hantering av ändringar¤".ToTranslatable().Translate(translator)), 1, 2);

				// The pending persistence mode starts at the stored value. Until the user picks
				// something else, IsDirty's comparison for it stays false.
				persistenceMode = persistenceModeSettings.GetSettings();
				this.LoadPresistanceModeCombo();

				visualThemeLabel = grid.AddElement(new CeTextBlock(CeVisualElement.Label, "Färgschema¤".ToTranslatable().Translate(translator)), 1, 3);

				visualThemeID = visualThemeManager.GetCurrent();
				this.LoadVisualThemeCombo();

				zoomLabel = grid.AddElement(new CeTextBlock(CeVisualElement.Label, "Zoom¤".ToTranslatable().Translate(translator)), 1, 4);

				// The zoom cell has its own four-column grid: remove button, centred percentage
				// text at least 100 wide, add button, then a star column that takes the rest of
				// the width.
				var zoomGrid = grid.AddElement(new Grid(), 2, 4);
				zoomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
				zoomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 100 });
				zoomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
				zoomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				scaleText = zoomGrid.AddElement(new CeTextBlock(CeVisualElement.Label, "")
				{
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center,
					TextAlignment = TextAlignment.Center
				}, 1, 0);
				var remove = zoomGrid.AddElement(new CircleButtonRemove(), 0, 0);
				var add = zoomGrid.AddElement(new CircleButtonAdd(), 2, 0);
				// Each click moves the pending zoom by one step through Scale, which debounces the
				// actual change.
				add.Click += (s, e) => this.Scale(1);
				remove.Click += (s, e) => this.Scale(-1);
				this.UpdateScale();

				// Read even when the risk-tab row is hidden. This keeps the field equal to the
				// stored value, so IsDirty sees no difference for it.
				riskViewMeasureType = riskViewUISettings.GetRiskViewMeasureType();
				
				if (this.showRiskViewMeasureDetailSettings)
				{
					detailViewLabel = grid.AddElement(new CeTextBlock(CeVisualElement.Label, "Åtgärdsinformation på riskfliken¤".ToTranslatable().Translate(translator)), 1, 5);
					this.LoadRiskDetailViewCombo();
				}
				
				imageSettingsLabel = grid.AddElement(new CeTextBlock(CeVisualElement.Label, "Bildstorlek¤".ToTranslatable().Translate(translator)), 1, 6);
				this.LoadImageSettingsCombo();

				this.contentControl.Content = this.grid;

				// Debounce timer for zoom clicks. Scale restarts it on every click, so it fires
				// 0.7 seconds after the last click.
				this.scaleTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(0.7) };
				// Applies the accumulated steps in one call. For example, three add clicks and one
				// remove leave scaleStack at 2, giving Increase(2). If the clicks cancel out, only
				// the text is refreshed. The timer stops first so it fires once per burst, and the
				// stack resets afterwards.
				this.scaleTimer.Tick += (s, e) =>
				{
					scaleTimer.Stop();
					if (this.scaleStack == 0)
					{
						UpdateScale();
					}
					else if (this.scaleStack > 0)
					{
						scaleService.Increase(this.scaleStack);
					}
					else if (this.scaleStack < 0)
					{
						scaleService.Decrease(-this.scaleStack);
					}

					this.scaleStack = 0;

				};

				// Runs after every label has been added to the outer grid. It only reaches labels
				// placed directly in column 1, so the zoom percentage text inside zoomGrid keeps
				// its own layout.
				foreach (var label in grid.Children.OfType<CeTextBlock>().Where(x => Grid.GetColumn(x) == 1).ToArray())
				{
					label.Margin = new Thickness(8, 8, 8, 0);
				}
			}

			/// <summary>
			/// For the keys "de", "fr" and "da", a dialog with that language's translator is
			/// created through the dispatcher after a delay. It goes to the information service
			/// with a per-language key and a 1000-day span. Other keys do nothing here.
			/// </summary>
			private void LanguageCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
			{
				if (languageCombo.SelectedKey == "de")
				{
					Async.DoWithDelay(1, () => dispatcher.Invoke(() =>
					{
						var dialog = new LanguageChangeInfoWindow(translatorManager.GetTranslator(LanguageEnum.de), "Var uppmärksam på att språket du valt nyligen är översatt och kan innehålla felaktigheter¤".ToTranslatable());
						suspendableInformationService.ShowInformation(null, dialog, "LanguageCheckGerman", TimeSpan.FromDays(1000));
					}));
				}
				else if (languageCombo.SelectedKey == "fr")
				{
					Async.DoWithDelay(1, () => dispatcher.Invoke(() =>
					{
						var dialog = new LanguageChangeInfoWindow(translatorManager.GetTranslator(LanguageEnum.fr), "Var uppmärksam på att språket du valt nyligen är översatt och kan innehålla felaktigheter¤".ToTranslatable());
						suspendableInformationService.ShowInformation(null, dialog, "LanguageCheckFrench", TimeSpan.FromDays(1000));
					}));
				}
				else if (languageCombo.SelectedKey == "da")
				{
					Async.DoWithDelay(1, () => dispatcher.Invoke(() =>
					{
						var dialog = new LanguageChangeInfoWindow(translatorManager.GetTranslator(LanguageEnum.da), "Var uppmärksam på att språket du valt nyligen är översatt och kan innehålla felaktigheter¤".ToTranslatable());
						suspendableInformationService.ShowInformation(null, dialog, "LanguageCheckDanish", TimeSpan.FromDays(1000));
					}));
				}
			}

			/// <summary>
			/// Shows a preview without touching the real scale. With scale 1.0, StepSize 0.1 and
			/// two add clicks, the text reads 120 %. When the stack returns to 0, the current real
			/// scale is shown again.
			/// </summary>
			private void Scale(int delta)
			{
				this.scaleTimer.Stop();
				this.scaleTimer.Start();
				scaleStack += delta;

				if (this.scaleStack != 0)
				{
					this.UpdateScaleText(this.scaleService.GetScale() + (scaleStack * scaleService.StepSize));
				}
				else
				{
					this.UpdateScale();
				}
			}
			
			/// <summary>
			/// Rebuilds the combo so its item texts use the current translator. The old combo is
			/// removed from the grid first so two controls never share cell (2, 2). Selection comes
			/// from the pending persistenceMode field, so an unsaved pick survives the rebuild.
			/// </summary>
			private void LoadPresistanceModeCombo()
			{
				if (this.persistenceCombo != null)
				{
					grid.Children.Remove(this.persistenceCombo);
				}

				var persistenceModes = new[] {
					new ComboItem(PersistenceModeEnum.PersistChangeImmediatly.ToString(), translator.Translate("Spara automatiskt direkt vid ändring¤")),
					new ComboItem(PersistenceModeEnum.Manual.ToString(), translator.Translate("Spara manuellt (via spara-knapp eller meny)¤"))
				};

				this.persistenceCombo = grid.AddElement(new CeComboBox(persistenceModes, showIcons: true, this.persistenceMode.ToString(), key =>
				{
					if (!Enum.TryParse<PersistenceModeEnum>(key, out var mode))
					{
						throw new Exception("Cannot parse " + key + " to PersistenceModeEnum");
					}

					this.persistenceMode = mode;
				})
				{
					IsEditable = false
				}, 2, 2);
			}

			/// <summary>
			/// Unlike the other loaders, this re-reads the stored image size before building. After
			/// a rebuild, the combo and the pending value both show the saved setting.
			/// </summary>
			private void LoadImageSettingsCombo()
			{
				if (this.imageSettingsCombo != null)
				{
					this.grid.Children.Remove(imageSettingsCombo);
				}

				this.imageSizeSetting = imageViewSettings.GetImageSizeSetting();
				var settings = new[]
				{
					new ComboItem(ImageSizeSettingEnum.Large.ToString(), "Stor ([ARG0])¤".ToTranslatable("1900x1080").Translate(translator)),
					new ComboItem(ImageSizeSettingEnum.Medium.ToString(), "Mellan ([ARG0])¤".ToTranslatable("1024x600").Translate(translator)),
					new ComboItem(ImageSizeSettingEnum.Small.ToString(), "Liten ([ARG0])¤".ToTranslatable("500x250").Translate(translator))
				};

				this.imageSettingsCombo = this.grid.AddElement(new CeComboBox(settings, true, this.imageSizeSetting.ToString(), key =>
				{
					if (!Enum.TryParse<ImageSizeSettingEnum>(key, out var setting))
					{
						throw new Exception("Cannot parse " + key + " to ImageSizeSettingEnum");
					}

					this.imageSizeSetting = setting;
				})
				{
					IsEditable = false
				}, 2, 6);
			}

			/// <summary>
			/// Returns early when the row is hidden, so UpdateLanguage can call it without creating
			/// a combo that has no label.
			/// </summary>
			private void LoadRiskDetailViewCombo()
			{
				if (!this.showRiskViewMeasureDetailSettings)
				{
					return;
				}

				if (this.detailViewCombo != null)
				{
					grid.Children.Remove(this.detailViewCombo);
				}

				var detailViewModes = new[]
				{
					new ComboItem(RiskViewMeasureTypeEnum.TitleOnly.ToString(), translator.Translate("Endast rubrik¤")),
					new ComboItem(RiskViewMeasureTypeEnum.MeasureDetails.ToString(), translator.Translate("Alla åtgärdsdetaljer¤"))
				};

				this.detailViewCombo = grid.AddElement(new CeComboBox(detailViewModes, true, this.riskViewMeasureType.ToString(), key =>
				{
					if (!Enum.TryParse<RiskViewMeasureTypeEnum>(key, out var val))
					{
						throw new Exception("Cannot parse " + key + " to RiskViewMeasureTypeEnum");
					}

					this.riskViewMeasureType = val;
				})
				{
					IsEditable = false
				}, 2, 5);
			}

			/// <summary>
			/// Theme ids are used as combo keys through their compact JSON form, and FromComboKey
			/// parses a key back to an id. The selected key must be produced by the same
			/// serialization for the current theme to be preselected.
			/// </summary>
			private static string ToComboKey(VisualThemeID themeID) => themeID.ToJson(JsonIndent.None);

			private static VisualThemeID FromComboKey(string key) => key.FromJson<VisualThemeID>();

			private void LoadVisualThemeCombo()
			{
				if (this.visualThemeCombo != null)
				{
					grid.Children.Remove(this.visualThemeCombo);
				}

				var visualThemes = this.visualThemeManager.GetThemes()
					.Select(x => new ComboItem(ToComboKey(x.Id), x.Name.Translate(this.translator)))
					.ToArray();

				this.visualThemeCombo = grid.AddElement(new CeComboBox(visualThemes, true, ToComboKey(this.visualThemeID), key =>
				{
					this.visualThemeID = FromComboKey(key);
				})
				{
					IsEditable = false
				}, 2, 3);
			}

			Control ISettingsPageContent.Control => this.contentControl;

			/// <summary>
			/// Compares every pending field with the currently stored value, so undoing an edit by
			/// hand clears the dirty state. Theme ids are compared with IdComparer rather than
			/// reference equality. The risk-tab term can only differ when that row is shown,
			/// because the field otherwise keeps its initial stored value.
			/// </summary>
			bool ISettingsPageContent.IsDirty
				=> persistenceMode != persistenceModeSettings.GetSettings()
				   || language != userLanguagePreferences.GetLanguage()
				   || !IdComparer<VisualThemeID>.Instance.Equals(visualThemeManager.GetCurrent(), visualThemeID)
				   || riskViewMeasureType != riskViewUISettings.GetRiskViewMeasureType()
				   || imageSizeSetting != imageViewSettings.GetImageSizeSetting();

			/// <summary>
			/// Each previous value is read here, before any commit runs, and captured by that
			/// setting's rollback delegate. Unchanged settings add no action. Pending values are
			/// read when an action executes, not when it is queued.
			/// </summary>
			void ISettingsPageContent.AppendTransaction(ISettingsEditTransaction transaction)
			{
				var previouspersistenceMode = this.persistenceModeSettings.GetSettings();
				if (persistenceMode != previouspersistenceMode)
				{
					transaction.AddCommitAction(new SettingsCommitAction(() =>
						{
							persistenceModeSettings.SaveSettings(persistenceMode);
							return true;
						},
						() => persistenceModeSettings.SaveSettings(previouspersistenceMode)));
				}

				var previousLang = this.userLanguagePreferences.GetLanguage();
				if (previousLang != language)
				{
					transaction.AddCommitAction(new SettingsCommitAction(() =>
					{
						userLanguagePreferences.SetLanguage(language);
						return true;
					},
						() => userLanguagePreferences.SetLanguage(previousLang)));
				}

				// A theme change also has a post-commit step that shows a restart message after a
				// delay.
				var prevtheme = visualThemeManager.GetCurrent();
				if (!IdComparer<VisualThemeID>.Instance.Equals(prevtheme, visualThemeID))
				{
					transaction.AddCommitAction(new SettingsCommitAction(()
						=>
					{
						visualThemeManager.SetCurrent(visualThemeID);
						return true;
					}, () => visualThemeManager.SetCurrent(prevtheme), postCommit: () => Async.DoWithDelay(300, () =>
					{
						messageViewer.ShowMessage("Du måste starta om SELDAVIO för att de nya inställningarna ska börja gälla¤".ToTranslatable());
					})));
				}

				if (this.showRiskViewMeasureDetailSettings)
				{
					var prevriskview = riskViewUISettings.GetRiskViewMeasureType();
					if (prevriskview != riskViewMeasureType)
					{
						transaction.AddCommitAction(new SettingsCommitAction(() =>
							{
								riskViewUISettings.SetRiskViewMeasureType(riskViewMeasureType);
								return true;
							},
							() => riskViewUISettings.SetRiskViewMeasureType(prevriskview)));
					}
				}
				
				var prevImageSetting = imageViewSettings.GetImageSizeSetting();
				if (prevImageSetting != imageSizeSetting)
				{
					transaction.AddCommitAction(new SettingsCommitAction(() =>
						{
							imageViewSettings.SetImageSizeSetting(imageSizeSetting);
							return true;
						},
						() => { imageViewSettings.SetImageSizeSetting(prevImageSetting); }));
				}
			}

			/// <summary>
			/// Dispose does nothing here, and the timer is not stopped in it.
			/// </summary>
			void IDisposable.Dispose()
			{
			}

			/// <summary>
			/// This page has no cross-field rules, so validation always passes.
			/// </summary>
			bool ISettingsPageContent.ValidateData(ISettingsEditTransaction transaction)
			{
				return true;
			}

			/// <summary>
			/// Refreshes the label texts with the translator and rebuilds the combos so their item
			/// texts follow the new language. It also sets the pending language to newLanguage,
			/// which normally matches the stored value, so the language no longer counts as dirty.
			/// </summary>
			public void UpdateLanguage(LanguageEnum newLanguage)
			{

				this.languageLabel.Text = "Språk¤".ToTranslatable().Translate(this.translator);
				this.zoomLabel.Text = "Zoom¤".ToTranslatable().Translate(this.translator);
				this.visualThemeLabel.Text = "Färgschema¤".ToTranslatable().Translate(this.translator);
				this.languageCombo.SelectedKey = newLanguage.ToString();
				this.language = newLanguage;
				this.persistenceLabel.Text = "Hantering av ändringar¤".ToTranslatable().Translate(this.translator);
				if (this.showRiskViewMeasureDetailSettings)
				{
					this.detailViewLabel.Text = "Åtgärdsinformation på riskfliken¤".ToTranslatable().Translate(this.translator);
					this.LoadRiskDetailViewCombo();
				}
				
				this.imageSettingsLabel.Text = "Bildstorlek¤".ToTranslatable().Translate(this.translator);
				this.LoadImageSettingsCombo();
				this.LoadPresistanceModeCombo();

				this.LoadVisualThemeCombo();
			}

			/// <summary>
			/// Shows the real current scale, clamped and formatted by UpdateScaleText.
			/// </summary>
			public void UpdateScale()
			{
				this.UpdateScaleText(this.scaleService.GetScale());
			}

			/// <summary>
			/// Clamps to the service's Min and Max, then shows a percentage rounded to one decimal.
			/// For example, 1.2345 becomes "123.5 %", and a preview above Max shows Max.
			/// </summary>
			private void UpdateScaleText(double scale)
			{
				scale = Math.Min(Math.Max(scale, this.scaleService.Min), this.scaleService.Max);
				this.scaleText.Text = Math.Round(scale * 100, 1) + " %";
			}
			private readonly IUserLanguagePreferences userLanguagePreferences;
			private readonly IUITranslator translator;
			private readonly ITranslatorManager translatorManager;
			private readonly IPersistenceModeSettings persistenceModeSettings;
			private readonly IVisualThemeManager visualThemeManager;
			private readonly IMessageViewer messageViewer;
			private readonly IRiskViewUISettings riskViewUISettings;
			private readonly IImageViewSettings imageViewSettings;
			private readonly IDispatcher dispatcher;
			private readonly ISuspendableInformationService suspendableInformationService;

			private readonly ContentControl contentControl;
			private readonly CeTextBlock languageLabel;
			private readonly CeComboBox languageCombo;
			private readonly Grid grid;
			private readonly CeTextBlock persistenceLabel;
			private readonly CeTextBlock visualThemeLabel;
			private readonly CeTextBlock zoomLabel;
			private readonly CeTextBlock scaleText;
			private readonly IScaleTransformService scaleService;

			/// <summary>
			/// Not readonly, because the Load methods replace these combos on every rebuild.
			/// </summary>
			private CeComboBox persistenceCombo;
			private CeComboBox visualThemeCombo;

			private readonly CeTextBlock detailViewLabel;
			private readonly CeTextBlock imageSettingsLabel;

			private CeComboBox detailViewCombo;
			private CeComboBox imageSettingsCombo;

			private readonly bool showRiskViewMeasureDetailSettings;
			private readonly DispatcherTimer scaleTimer;
			/// <summary>
			/// Net number of zoom steps clicked since the last timer tick: positive means increase,
			/// negative means decrease.
			/// </summary>
			private int scaleStack;
			/// <summary>
			/// Pending values edited by the combos and compared with the stored settings in IsDirty
			/// and AppendTransaction.
			/// </summary>
			private PersistenceModeEnum persistenceMode;

			private LanguageEnum language;
			private VisualThemeID visualThemeID;

			private RiskViewMeasureTypeEnum riskViewMeasureType;
			private ImageSizeSettingEnum imageSizeSetting;
		}
	}
}
