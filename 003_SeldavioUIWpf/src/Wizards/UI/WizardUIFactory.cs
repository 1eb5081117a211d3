/*
 * Builds the WPF controls that run a wizard one page at a time, either as a stand-alone control or
 * wrapped as start-page content. The factory creates one WizardControl per request and gives it
 * its own in-memory data manager. It tracks the control in a set of open wizards and wraps the
 * caller's exit callback, so the control leaves that set before the caller hears the result.
 * WizardControl renders the wizard's current page (title, description, icon, options and, when the
 * page asks for them, notes, images and before/after risk assessments), forwards button clicks to
 * the wizard and re-renders after each move. When the user's language changes, every open control
 * re-renders its current page on the dispatcher so that the translated texts refresh.
 */
using Seldavio.Data.Contract;
using Seldavio.Data.Impl;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Document.Model.Wizard;
using Seldavio.Globalization;
using Seldavio.Risks.Editor;
using Seldavio.Services;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging.ImageBar;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.Wizards;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Media = System.Windows.Media;

#pragma warning disable CE0021
#nullable enable annotations

namespace Seldavio.UI.Wpf.Wizards.UI
{
	using Controls = System.Windows.Controls;
	[AutoRegister]
	public sealed class WizardUIFactory : IWizardUIFactory, IUserLanguageChangeListner
	{
		/// <summary>
		/// Holds every control that has been created and whose exit callback has not yet run;
		/// UserLanguagePreferencesChanged walks this set to re-render the pages.
		/// </summary>
		readonly HashSet<WizardControl> openWizards = new HashSet<WizardControl>(InstanceComparer<WizardControl>.Instance);

		readonly IUITranslator translator;
		readonly IDispatcher dispatcher;
		readonly IQueryService uIQueryService;
		readonly IMessageViewer messageViewer;
		readonly IEditorWindowService editorWindowService;
		readonly IStartPageContentService startPageContentService;
		readonly IImageBarFactory imageBarFactory;
		readonly IC<IRiskAssessmentButtonFactory> riskAssessmentButtonFactory;
		readonly IBinaryCache imageControlService;

		public WizardUIFactory(
			IUITranslator translator,
			IDispatcher dispatcher,
			IQueryService uIQueryService,
			IMessageViewer messageViewer,
			IEditorWindowService editorWindowService,
			IStartPageContentService startPageContentService,
			IImageBarFactory imageBarFactory,
			IC<IRiskAssessmentButtonFactory> riskAssessmentButtonFactory,
			IBinaryCache binaryCache
			)
		{
			this.translator = translator;
			this.dispatcher = dispatcher;
			this.uIQueryService = uIQueryService;
			this.messageViewer = messageViewer;
			this.editorWindowService = editorWindowService;
			this.startPageContentService = startPageContentService;
			this.imageBarFactory = imageBarFactory;
			this.riskAssessmentButtonFactory = riskAssessmentButtonFactory;
			this.imageControlService = binaryCache;
		}

		int IUserLanguageChangeListner.SortOrder => 456;

		Controls.Control IWizardUIFactory.GetWizardControl(IWizard wizard, Action<ITryResult<IEditorContent>> exitCallback)
			=> GetTheControl(wizard, exitCallback);

		/// <summary>
		/// Both public entry points use this method. The returned control already shows the
		/// wizard's current page, because the WizardControl constructor ends with ShowPage. A new
		/// WizardInMemoryDataManager is created for each control, so page notes and image
		/// collections made through it belong to that one wizard run.
		/// </summary>
		WizardControl GetTheControl(IWizard wizard, Action<ITryResult<IEditorContent>> exitCallback)
		{
			var inMemoryDataManager = new WizardInMemoryDataManager();
			var control = new WizardControl(
				translator,
				wizard,
				uIQueryService,
				messageViewer,
				imageBarFactory,
				riskAssessmentButtonFactory.Instance,
				dispatcher,
				inMemoryDataManager,
				imageControlService
				);
			
			openWizards.Add(control);
			// The control calls this wrapper rather than the caller's delegate, so removal from
			// openWizards always happens before the caller's callback runs. The button handlers
			// inside WizardControl dereference exitCallback without a null check, so it must be
			// assigned before the control is shown.
			control.exitCallback = (res) =>
			{
				openWizards.Remove(control);
				exitCallback(res);
			};

			return control;
		}

		/// <summary>
		/// Adapts a WizardControl to the start page's stackable-content contract. It builds no UI
		/// of its own. GetStartPageContent fills in control, and isDisposed is set either by
		/// Dispose or by the wizard's exit callback, with ICeWpfControl.IsDisposed reporting it.
		/// </summary>
		sealed class WizardStartPageContent : IStartPageStackableContent, ICeWpfControl
		{
			bool ICeWpfControl.IsDisposed => isDisposed;

			internal bool isDisposed;

			internal WizardControl control;
			IWizard wizard;
			IMessageViewer messageViewer;

			public WizardStartPageContent(IWizard wizard, IMessageViewer messageViewer)
			{
				this.wizard = wizard;
				this.messageViewer = messageViewer;
			}

			void IDisposable.Dispose()
			{
				isDisposed = true;
			}

			/// <summary>
			/// Wraps whatever control holds when this is called; GetStartPageContent assigns it
			/// before returning the content, so it is set by the time the start page asks.
			/// </summary>
			IDeferred<Controls.Control> IStartPageStackableContent.GetControl()
			{
				return new Deferred<Controls.Control>(control);
			}

			void IPageElement.OnHide()
			{
			}

			void IPageElement.OnShow()
			{
			}

			/// <summary>
			/// Leaving the start page cancels the wizard. When the cancel result is not successful,
			/// its message is shown, and that same result, converted to bool, tells the start page
			/// whether leaving is allowed.
			/// </summary>
			bool IStartPageStackableContent.QueryLeave()
			{
				OperationResult res = wizard.Cancel();
				if (res != true) messageViewer.ShowMessage(res.Message);
				return res;
			}
		}

		/// <summary>
		/// The exit callback opens the finished content in an editor window only on success. It
		/// then marks this content disposed and refreshes the start page in every case, including
		/// cancel and close.
		/// </summary>
		IStartPageStackableContent IWizardUIFactory.GetStartPageContent(IWizard wizard)
		{
			var content = new WizardStartPageContent(
				wizard,
				messageViewer
				);

			var control = GetTheControl(wizard, 
				(res) =>
				{
					if (res.Success) editorWindowService.CreateAndShow(res.Value);
					content.isDisposed = true;
					startPageContentService.Refresh();
				});

			// This must be set before content is returned, because GetControl reads this field.
			content.control = control;
			return content;
		}

		/// <summary>
		/// Does nothing when no wizard is open. Otherwise the re-render runs through the dispatcher
		/// because the controls are WPF elements, and the loop iterates a copy so the set can
		/// change while pages are rebuilt. Each ShowPage rebuilds the whole page, so titles,
		/// descriptions and option texts are translated again into the new language.
		/// </summary>
		void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
		{
			if (openWizards.Count > 0)
			{
				dispatcher.Invoke(() =>
				{
					foreach(var c in openWizards.ToArray())
					{
						c.ShowPage();
					}
				});
			}
		}

		/// <summary>
		/// Renders one wizard. The constructor builds a fixed frame once: icon, title, a scrollable
		/// description and option area, and navigation buttons. ShowPage then refills that frame
		/// from the wizard's current page after every successful move or language change.
		/// EnableButtons keeps the previous button's visibility and the next button's label in step
		/// with the wizard's state.
		/// </summary>
		sealed class WizardControl : Controls.ContentControl
		{
			readonly CeTextBlock title;
			readonly CeTextBlock description;
			readonly Controls.Image icon;
			readonly Controls.ContentControl optioncontainer;
			readonly CeButton previous;
			readonly CeButton next;


			readonly IWizard wizard;
			readonly IUITranslator translator;
			readonly IQueryService uIQueryService;
			readonly IMessageViewer messageViewer;
			readonly IImageBarFactory imageBarFactory;
			readonly IDispatcher dispatcher;
			readonly IImmutableDataManager immutableDataManager;
			readonly IImageService imageService;
			readonly IBinaryCache binaryCache;
			readonly IRiskAssessmentButtonFactory riskAssessmentButtonFactory;

			readonly ICeElementStyle textstyle;
			readonly ICeElementStyle checkboxStyle;
			readonly ICeElementStyle subHeaderStyle;

			/// <summary>
			/// Set by the factory right after construction; the cancel, finish and close paths hand
			/// their result through it.
			/// </summary>
			internal Action<ITryResult<IEditorContent>>? exitCallback;

			public WizardControl(
				IUITranslator translator,
				IWizard wizard,
				IQueryService uIQueryService,
				IMessageViewer messageViewer,
				IImageBarFactory imageBarFactory,
				IRiskAssessmentButtonFactory riskAssessmentButtonFactory,
				IDispatcher dispatcher,
				IImmutableDataManager immutableDataManager,
				IBinaryCache binaryCache
				)
			{
				this.translator = translator;
				this.wizard = wizard;
				this.uIQueryService = uIQueryService;
				this.messageViewer = messageViewer;
				this.imageBarFactory = imageBarFactory;
				this.dispatcher = dispatcher;
				this.immutableDataManager = immutableDataManager;
				this.binaryCache = binaryCache;
				this.riskAssessmentButtonFactory = riskAssessmentButtonFactory;

				textstyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.WizardText);
				checkboxStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.WizardOption);
				subHeaderStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.WizardSubHeader);

				// Outer layout; AddElement takes column, row, column span and row span. Column 1
				// (90 px) holds the icon across rows 1 and 2. Column 2 (five star shares, at least
				// 500 px) holds the title in row 2, the scrollable body in row 3 and the
				// navigation bar in row 4. Row 3 takes the star height with a 320 px minimum,
				// while columns 0 and 3 and rows 0 and 5 act as margins.
				var grid = new Controls.Grid()
				{
					Margin = new Thickness(24),
				};
				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					MinWidth = 20,
					Width = new GridLength(1, GridUnitType.Auto)
				});
				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(90, GridUnitType.Pixel)
				});
				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(5, GridUnitType.Star),
					MinWidth = 500
				});
				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star)
				});

				grid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto),
					MinHeight = 15
				});
				grid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto),
					MinHeight = 10
				});
				grid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto),
					MinHeight = 10
				});
				grid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(2, GridUnitType.Star),
					MinHeight = 320
				});
				grid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto),
					MinHeight = 10
				});
				grid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(10, GridUnitType.Auto),
					MinHeight = 10
				});

				var navigateGrid = grid.AddElement(
					new Controls.Grid()
					{
						VerticalAlignment = VerticalAlignment.Stretch,
						HorizontalAlignment = HorizontalAlignment.Stretch
					}, 2, 4, 1, 1);

				// Navigation bar: the cancel button sits in column 0, previous in column 1 and
				// next in column 3; the star columns 2 and 4 take the remaining width on either
				// side of next.
				navigateGrid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Auto)
				});
				navigateGrid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Auto)
				});
				navigateGrid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star),
				});
				navigateGrid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Auto)
				});
				navigateGrid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star)
				});


				navigateGrid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto)
				});

				// Does nothing when the wizard disallows going back. If the page it would return
				// to has ResetWizardData set, the user must confirm first, and only a message-box
				// result of 0 goes on to TryPrevious.
				previous = navigateGrid.AddElement(
					new CeButton(
						TStringExtensions.ToTranslatable("Föregående¤"),
						translator,
						(b, _) =>
						{
							if (wizard.AllowPrevious)
							{
								if(wizard.PeekPrevious().Value.Content.ResetWizardData)
								{
									if (CeMessageBox.ShowYesCancel("Du lämnar nu flödet, information du angett går då förlorad, är du säker?¤".ToTranslatable(), "Ja¤".ToTranslatable(), translator, IconEnum.Question) == 0)
									{
										TryPrevious();
									}
								}
								else
								{
									TryPrevious();
								}

							}
						}
					), 1, 0, 1, 1);

				// Cancel button: only a message-box result of 0 ends the wizard, which reports a
				// failed result through exitCallback.
				navigateGrid.AddElement(
					new CeButton(
						TStringExtensions.ToTranslatable("Avbryt¤"),
						translator,
						(b, _) =>
						{
							if (CeMessageBox.ShowYesNoCancel("Är du säker på att du vill avsluta guiden?¤".ToTranslatable(), "Ja¤".ToTranslatable(), "Nej¤".ToTranslatable(), translator, IconEnum.Question) == 0)
							{
								exitCallback!(TryResult<IEditorContent>.Fail);
							}
						}
					), 0, 0, 1, 1);

				// EnableButtons rewrites this button's label to match NextStepType, and TryNext
				// picks the action the same way.
				next = navigateGrid.AddElement(
					new CeButton(
						TStringExtensions.ToTranslatable("Nästa¤"),
						translator,
						(b, _) => TryNext()
					), 3, 0, 1, 1);

				title = grid.AddElement(new CeTextBlock(CeVisualElement.WizardPageHeader, string.Empty), 2, 2, 1, 1);
				title.Margin = new Thickness(0, 6, 0, 6);

				// The description and the option content share one scroll viewer, so long option
				// lists scroll together with the description text. Horizontal scrolling is
				// disabled, so wrapping text wraps to the column width.
				var scrollElementGrid = new Controls.Grid()
				{
					VerticalAlignment = VerticalAlignment.Stretch,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					Margin = new Thickness(0),
				};

				var scrollViewer = new Controls.ScrollViewer()
				{
					VerticalScrollBarVisibility = Controls.ScrollBarVisibility.Auto,
					HorizontalScrollBarVisibility = Controls.ScrollBarVisibility.Disabled,
					Content = scrollElementGrid,
				};

				grid.AddElement(scrollViewer, 2, 3, 1, 1);

				scrollElementGrid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star)
				});

				scrollElementGrid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto)
				});
				scrollElementGrid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto)
				});


				description = scrollElementGrid.AddElement(new CeTextBlock(CeVisualElement.WizardText, string.Empty), 0, 0, 1, 1);
				description.Margin = new Thickness(0, 6, 0, 6);

				icon = grid.AddElement(new Controls.Image()
				{
					Width = 64,
					Height = 64,
					Margin = new Thickness(0, 10, 0, 0)
				}, 1, 1, 1, 2);

				optioncontainer = scrollElementGrid.AddElement(new Controls.ContentControl()
				{
					VerticalAlignment = VerticalAlignment.Stretch,
					HorizontalAlignment = HorizontalAlignment.Stretch
				}, 0, 1, 1, 1);

				Content = grid;
				// Renders the wizard's current page right away, so a new control is never shown
				// empty.
				ShowPage();
			}

			/// <summary>
			/// Rebuilds the visible page from wizard.GetCurrentPage. The icon is drawn at 64 px in
			/// the default foreground colour of the wizard text style. The option area is replaced
			/// with a newly built element, so the previous page's controls leave the visual tree.
			/// contentLoaded is set last, so the risk-assessment change handlers stay silent while
			/// the first page is still being built.
			/// </summary>
			internal void ShowPage()
			{
				var page = wizard.GetCurrentPage();
				title.Text = page.Content.Title.Translate(translator);
				description.Text = page.Content.Description.Translate(translator);
				icon.Source = page.Content.Icon?.GetBitmap(64, textstyle.ColorMap.Get(WpfControlState.Default).Foreground);
				optioncontainer.Content = GetOptionContent(page);
				EnableButtons();
				contentLoaded = true;
			}

			/// <summary>
			/// False until the first ShowPage finishes; the risk-assessment PropertyChanged
			/// handlers check it before calling UpdateUI.
			/// </summary>
			bool contentLoaded = false;

			/// <summary>
			/// Builds the body below the description. Row 0 (star) holds the control chosen by
			/// PageType, and row 1 (auto) holds the notes and risk section. A PageType other than
			/// the four handled ones leaves row 0 empty. When neither IncludeNotes nor IncludeRisk
			/// is set, row 1 stays empty as well.
			/// </summary>
			FrameworkElement GetOptionContent(IWizardPage page)
			{
				var container = new Controls.ScrollViewer
				{
					VerticalAlignment = VerticalAlignment.Stretch,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalScrollBarVisibility = Controls.ScrollBarVisibility.Auto,
					HorizontalScrollBarVisibility = Controls.ScrollBarVisibility.Disabled
				};

				var grid = new Controls.Grid()
				{
					Margin = new Thickness(24)
				};

				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star)
				});
				grid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Star)
				});
				grid.RowDefinitions.Add(new Controls.RowDefinition
				{
					Height = new GridLength(1, GridUnitType.Auto)
				});

				Controls.Grid subgrid;

				if (page.Content.PageType == WizardPageTypeEnum.MultipleOptions)
				{
					grid.AddElement(GetMultiOptionContent(page), 0, 0, 1, 1);
				}
				else if (page.Content.PageType == WizardPageTypeEnum.SingleOption)
				{
					grid.AddElement(GetSingleOptionContent(page), 0, 0, 1, 1);
				}
				else if (page.Content.PageType == WizardPageTypeEnum.Summary)
				{
					// Summary text is not wrapped, so its line breaks come only from SummaryText
					// itself.
					var text = new Controls.TextBlock()
					{
						VerticalAlignment = VerticalAlignment.Stretch,
						HorizontalAlignment = HorizontalAlignment.Stretch,
						TextWrapping = TextWrapping.NoWrap,
						Text = page.Content.SummaryText.Translate(translator)
					};
					grid.AddElement(text, 0, 0, 1, 1);
				}
				else if (page.Content.PageType == WizardPageTypeEnum.Custom)
				{
					// The page supplies its own element, which is placed directly with no
					// translation or styling applied here.
					grid.AddElement(page.Content.CustomLayout, 0, 0, 1, 1);
				}


				// Notes and risk section: column 0 (star) stacks the notes label, text box and
				// image bar in rows 0 to 2, and column 1 (auto) holds the risk panel starting at
				// row 1.
				subgrid = new Controls.Grid()
				{
					Margin = new Thickness(0, 10, 0, 5),
				};

				subgrid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star)
				});

				subgrid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Auto)
				});

				subgrid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(30, GridUnitType.Pixel)
				});

				subgrid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto)
				});

				subgrid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto)
				});

				if (page.Content.IncludeNotes || page.Content.IncludeRisk)
				{
					// Notes are stored in the wizard data under the page title's Value. Revisiting
					// a page, or showing any page with the same title, therefore reuses the same
					// note with its text, assessments and images instead of starting fresh.
					pageNote = page.State.WizardData.Documentation.PageNotes.GetOrAdd(page.Content.Title.Value, () => new PageNote(page.State.MappedProperty, immutableDataManager));


					if (page.Content.IncludeRisk)
					{
						// Both guides are created before the buttons are built, because each
						// button controller is bound to one of them; on a revisit the existing
						// guides are kept.
						pageNote.AssessmentAfter ??= new RiskAssessmentGuide();
						pageNote.AssessmentBefore ??= new RiskAssessmentGuide();

						var after = riskAssessmentButtonFactory.Create(new RiskAssessmentButtonController(AssessmentTypeEnum.After, pageNote.AssessmentAfter, true));
						var before = riskAssessmentButtonFactory.Create(new RiskAssessmentButtonController(AssessmentTypeEnum.Before, pageNote.AssessmentBefore, true));

						var riskHeaderBefore = new CeTextBlockTranslatable(CeVisualElement.MeasurePlanRiskSourceHeader, "Risktal före¤".ToTranslatable(), translator)
						{
							HorizontalAlignment = HorizontalAlignment.Center,
						};

						var riskHeaderAfter = new CeTextBlockTranslatable(CeVisualElement.MeasurePlanRiskSourceHeader, "Risktal efter¤".ToTranslatable(), translator)
						{
							HorizontalAlignment = HorizontalAlignment.Center,
							Margin = new Thickness(6, 20, 6, 0)
						};

						// Risk panel, top to bottom: before header, before button, after header,
						// after button, then the trend arrow that UpdateUI fills in.
						var panel = new Controls.StackPanel()
						{
							Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF2F2F2"),
							Margin = new Thickness(20, 20, 0, 0),
							HorizontalAlignment = HorizontalAlignment.Stretch,
							VerticalAlignment = VerticalAlignment.Top,
						};
						panel.Add(riskHeaderBefore);

						panel.Children.Add(before.Element);

						panel.Add(riskHeaderAfter);

						panel.Children.Add(new Controls.Border()
						{
							Child = after.Element
						});

						before.Element.HorizontalAlignment = HorizontalAlignment.Center;
						before.Element.Margin = new Thickness(10, 0, 10, 0);
						after.Element.HorizontalAlignment = HorizontalAlignment.Center;
						after.Element.Margin = new Thickness(10, 0, 10, 0);

						// Starts without a source. It only gets an arrow once one of the two
						// guides raises PropertyChanged after the first page has loaded.
						imgRiskTrend = new Controls.Image()
						{
							Margin = new Thickness(5, 8, 5, 8),
							Height = 24,
							Width = 24,
							VerticalAlignment = VerticalAlignment.Center,
							HorizontalAlignment = HorizontalAlignment.Center,
						};

						panel.Children.Add(imgRiskTrend);

						((System.ComponentModel.INotifyPropertyChanged)pageNote.AssessmentBefore).PropertyChanged += (s, e) =>
						{
							// Both guides trigger the same refresh, because the trend compares one
							// against the other.
							if (contentLoaded)
							{
								UpdateUI();
							}
						};

						((System.ComponentModel.INotifyPropertyChanged)pageNote.AssessmentAfter).PropertyChanged += (s, e) =>
						{
							if (contentLoaded)
							{
								UpdateUI();
							}
						};

						// Spans from row 1 downward, so the risk panel sits beside the text box
						// and the image bar.
						subgrid.AddElement(panel, 1, 1, 1, 3);
					}

					if (page.Content.IncludeNotes)
					{
						subgrid.AddElement(new CeTextBlock(
							CeVisualElement.FormLabel,
							Seldavio.Toolbox.TStringExtensions.ToTranslatable("Beskrivning¤").Translate(translator)
							)
						, 0, 0, 1, 1);

						// Bound to NoteText of the page note found above, which is shared across
						// visits to pages with this title.
						subgrid.AddElement(new CeTextBoxBound(CeVisualElement.RiskItemEditorTextbox, true, pageNote, nameof(IPageNote.NoteText))
						{
							MinLines = 4,
						}, 0, 1, 1, 1);

						// A new image collection is built on every render but kept only when the
						// note has none yet. Through the ??= below, an existing collection stays
						// and container2 is discarded. Its id comes from the page title, and its
						// defaults come from the attributes on IRiskSource.
						var container2 = new CeCollectionContainer<IImageView>(
							new CeCollectionContainerConstructorArguments(
								DataId.Create(page.Content.Title.Value),
								dispatcher,
								new CeCollectionContainer<IImageView>.InMemoryMapperForNewCollectionItems(immutableDataManager),
								false,
								binaryCache,
								PropertyDefaultValueHelper.GetDefaultsFromAttribute<IRiskSource>().ToDictionary(x => DataId.Create(x.Key), x => x.Value, DataIdComparer.Instance)
							)
						);

						var imageBarController = new ImageBarController(
							false,
							pageNote.Images ??= container2,
							immutableDataManager,
							new WizardInMemoryImageService(),
							null, false, Controls.Orientation.Horizontal, false);

						// Horizontal image bar under the notes text, driven by the note's image
						// collection and an in-memory image service.
						var imageBar = imageBarFactory.Create(imageBarController);
						imageBar.Element.Margin = new Thickness(0, 20, 0, 0);

						subgrid.AddElement(imageBar.Element, 0, 2, 1, 1);

					

					}

					grid.AddElement(subgrid, 0, 1, 1, 1);
				}

				container.Content = grid;
				return container;
			}

			/// <summary>
			/// Shows the trend of the risk figure from before to after, using the fields set by the
			/// latest GetOptionContent. The arrow is hidden when IsNullOrEmpty holds for either
			/// guide. Otherwise a lower after figure gives a green down arrow at half opacity, a
			/// higher one gives a red up arrow at full opacity, and an equal one gives a dark
			/// orange flat arrow at half opacity. For example, before 12 and after 6 gives green
			/// down, and the size stays 28 px in every case.
			/// </summary>
			void UpdateUI()
			{
				if (pageNote.AssessmentBefore.IsNullOrEmpty() || pageNote.AssessmentAfter.IsNullOrEmpty())
				{
					imgRiskTrend!.Visibility = Visibility.Hidden;
					return;
				}

				imgRiskTrend!.Visibility = Visibility.Visible;
				var icon = IconEnum.TrendingFlat;
				var color = Media.Colors.DarkOrange;
				var iconsize = 28;
				var iconoppacity = 0.5;

				if (pageNote.AssessmentAfter.GetRiskFigure() < pageNote.AssessmentBefore.GetRiskFigure())
				{
					icon = IconEnum.TrendingDown;
					color = Media.Colors.Green;
				}
				else if (pageNote.AssessmentAfter.GetRiskFigure() > pageNote.AssessmentBefore.GetRiskFigure())
				{
					icon = IconEnum.TrendingUp;
					color = Media.Colors.Red;
					iconoppacity = 1;
					iconsize = 28;
				}


				imgRiskTrend.Source = icon.GetIcon().GetBitmap(iconsize, color);
				imgRiskTrend.Height = iconsize;
				imgRiskTrend.Width = iconsize;
				imgRiskTrend.Opacity = iconoppacity;
			}

			/// <summary>
			/// Acts on NextStepType. Next asks the wizard to move, then re-renders on success or
			/// shows the failure message. Finish runs wizard.Finish through the query service and
			/// hands a successful result to exitCallback; on failure it only refreshes the buttons.
			/// Close ends with a failed result. EnableButtons then runs once more after the switch
			/// in every case, which for Finish may be before the completion callback fires.
			/// </summary>
			void TryNext()
			{
				switch (wizard.NextStepType)
				{
					case NextWizardStep.Next:
						var res = wizard.Next();
						if (!res)
						{
							messageViewer.ShowMessage(res.Message);
							EnableButtons();
						}
						else ShowPage();

						break;

					case NextWizardStep.Finish:

						uIQueryService.TryCompleteOperation<IEditorContent>(a => wizard.Finish(a))
							.AddCallback(res =>
							{
								if (res.IsSuccess())
								{
									exitCallback!(res);
								}
								else
									EnableButtons();
							});
						break;

					case NextWizardStep.Close:
						exitCallback!(TryResult<IEditorContent>.Fail);
						break;
				}

				EnableButtons();
			}

			/// <summary>
			/// Checks AllowPrevious again, so a call that arrives after the wizard stopped allowing
			/// a step back only refreshes the buttons. On success the previous page is rendered; on
			/// failure the wizard's message is shown and the current page stays.
			/// </summary>
			void TryPrevious()
			{
				if (wizard.AllowPrevious)
				{
					var res2 = wizard.Previous();
					if (!res2)
					{
						messageViewer.ShowMessage(res2.Message);
						EnableButtons();
					}
					else ShowPage();
				}
				else EnableButtons();
			}

			/// <summary>
			/// Radio-button list. Options are grouped by Details.groupKey in first-seen order, and
			/// a group with a non-empty key gets a sub-header row spanning both columns. All radio
			/// buttons sit in the same grid with no GroupName, so WPF treats them as one group
			/// across headers and only one can be checked. The preselected key is the first entry
			/// of SelectedOptions.
			/// </summary>
			private FrameworkElement GetSingleOptionContent(IWizardPage page)
			{
				var grid = new Controls.Grid()
				{
					HorizontalAlignment = HorizontalAlignment.Stretch
				};

				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(32, GridUnitType.Pixel)
				});
				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star)
				});

				// The grid starts with one auto row that nothing is placed in. Each header, option
				// and description adds its own row and is placed at Count - 1, so the first
				// element lands in row 1; for example, a header followed by an option with a
				// description fills rows 1, 2 and 3.
				grid.RowDefinitions.Add(new Controls.RowDefinition()
				{
					Height = new GridLength(1, GridUnitType.Auto)
				});

				var selectedKey = page.State.SelectedOptions.EnsureList().FirstOrDefault() ?? string.Empty;

				foreach (var group in page.Content.AvailableOptions.GroupBy(x => x.Details.groupKey))
				{
					if (!string.IsNullOrEmpty(group?.Key?.Value))
					{
						grid.RowDefinitions.Add(new Controls.RowDefinition()
						{
							Height = new GridLength(1, GridUnitType.Auto)
						});

						var text = new Controls.TextBlock()
						{
							VerticalAlignment = VerticalAlignment.Stretch,
							HorizontalAlignment = HorizontalAlignment.Stretch,
							TextWrapping = TextWrapping.Wrap,
							Text = group.Key!.Translate(translator),
							Margin = new Thickness(0, 0, 0, 12)
						}.SetFontAndForeground(subHeaderStyle);


						grid.AddElement(
							text, 
							0, 
							grid.RowDefinitions.Count - 1, 
							2, 
							1);
					}

					foreach (var item in group)
					{
						grid.RowDefinitions.Add(new Controls.RowDefinition()
						{
							Height = new GridLength(1, GridUnitType.Auto)
						});

						var checkbox = new Controls.RadioButton()
						{
							Content = item.Details.Text.Translate(translator),
							IsChecked = selectedKey == item.Key,
							VerticalContentAlignment = VerticalAlignment.Center,
						}.SetFontAndForegroundToControl(checkboxStyle);

						grid.AddElement(
							checkbox, 
							0, 
							grid.RowDefinitions.Count - 1, 
							2, 
							1);
						
						checkbox.Margin = new Thickness(3, 12, 0, 4);

						// Only Checked is handled: checking a button replaces the page's selection
						// with that button's single key, and the button that becomes unchecked
						// needs no handler of its own.
						checkbox.Checked += (s, e) =>
						{
							page.State.SetOptions(item.Key.ToSingleElementArray());
						};

						// Descriptions go in column 1 only, so they appear beneath their radio
						// button, indented by the 32 px first column.
						if (!item.Details.Description.IsNullOrEmpty())
						{
							grid.RowDefinitions.Add(new Controls.RowDefinition()
							{
								Height = new GridLength(1, GridUnitType.Auto)
							});

							var text = new Controls.TextBlock()
							{
								VerticalAlignment = VerticalAlignment.Stretch,
								HorizontalAlignment = HorizontalAlignment.Stretch,
								TextWrapping = TextWrapping.Wrap,
								Text = item.Details.Description.Translate(translator),
								Margin = new Thickness(0, 0, 0, 12)
							}.SetFontAndForeground(textstyle);
							
							grid.AddElement(
								text, 
								1, 
								grid.RowDefinitions.Count - 1, 
								1, 
								1);
						}
					}
				}

				return grid;
			}

			/// <summary>
			/// Checkbox list in AvailableOptions order, with no grouping. Unlike the single-option
			/// grid, this one starts without rows, so the first option lands in row 0.
			/// </summary>
			private FrameworkElement GetMultiOptionContent(IWizardPage page)
			{
				var grid = new Controls.Grid()
				{
					HorizontalAlignment = HorizontalAlignment.Stretch
				};

				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(32, GridUnitType.Pixel)
				});
				grid.ColumnDefinitions.Add(new Controls.ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star)
				});

				var selectedKeys = page.State.SelectedOptions.EnsureList().ToHashSet();

				var boxByKey = new Dictionary<string, Controls.CheckBox>();

				foreach (var item in page.Content.AvailableOptions)
				{
					grid.RowDefinitions.Add(new Controls.RowDefinition()
					{
						Height = new GridLength(1, GridUnitType.Auto)
					});

					var text = new Controls.TextBlock()
					{
						Text = item.Details.Text.Translate(translator),
						TextWrapping = TextWrapping.Wrap,
						VerticalAlignment = VerticalAlignment.Stretch,
						HorizontalAlignment = HorizontalAlignment.Stretch
					};

					// IsChecked is set in the initializer, before the Checked and Unchecked
					// handlers are attached, so restoring the saved selection does not call
					// SetOptions.
					var checkbox = grid.AddElement(new Controls.CheckBox()
					{
						Content = text,
						IsChecked = selectedKeys.Contains(item.Key),
						VerticalContentAlignment = VerticalAlignment.Center,
					}, 0, grid.RowDefinitions.Count - 1, 2, 1);

					text.SetFontAndForeground(checkboxStyle);
					checkbox.SetFontAndForegroundToControl(checkboxStyle);

					checkbox.Width = grid.Width;
					checkbox.Margin = new Thickness(0, 4, 0, 1);

					if (!item.Details.Description.IsNullOrEmpty())
					{
						grid.RowDefinitions.Add(new Controls.RowDefinition()
						{
							Height = new GridLength(1, GridUnitType.Auto)
						});
						
						grid.AddElement(new Controls.TextBlock()
						{
							VerticalAlignment = VerticalAlignment.Stretch,
							HorizontalAlignment = HorizontalAlignment.Stretch,
							TextWrapping = TextWrapping.Wrap,
							Text = item.Details.Description.Translate(translator),
							Margin = new Thickness(0, 3, 0, 12)
						}.SetFontAndForeground(textstyle),
						1, 
						grid.RowDefinitions.Count - 1, 
						1, 
						1);
					}

					checkbox.Checked += OnChange;
					checkbox.Unchecked += OnChange;

					// Rebuilds the whole selection from every checkbox rather than adding or
					// removing one key, then refreshes the buttons. For example, with A and C
					// checked and B unchecked, SetOptions receives A and C.
					void OnChange(object s, RoutedEventArgs e)
					{
						var values = boxByKey
							.Where(x => x.Value.IsChecked.GetValueOrDefault(false))
							.Select(x => x.Key)
							.ToArray();

						page.State.SetOptions(values);
						EnableButtons();
					}

					// Dictionary.Add throws when two options share a key. Each box is registered
					// after its handler is attached, and the handler only reads the dictionary on
					// later changes, by which time all boxes are in it.
					boxByKey.Add(item.Key, checkbox);
				}
					
				return grid;
			}

			/// <summary>
			/// Hidden, unlike Collapsed, keeps the previous button's space, so the navigation bar
			/// does not shift when going back becomes unavailable. The next button's label follows
			/// NextStepType, and any value other than the three cases leaves the current label.
			/// </summary>
			void EnableButtons()
			{
				previous.Visibility = wizard.AllowPrevious ? Visibility.Visible : Visibility.Hidden;

				switch (wizard.NextStepType)
				{
					case NextWizardStep.Next:
						next.Text = "Nästa¤".ToTranslatable();
						break;

					case NextWizardStep.Finish:
						next.Text = "Slutför¤".ToTranslatable();
						break;

					case NextWizardStep.Close:
						next.Text = "Stäng¤".ToTranslatable();
						break;
				}
			}
			/// <summary>
			/// Both fields belong to the page most recently built with notes or risk. UpdateUI
			/// reads them with the null-forgiving operator and relies on GetOptionContent having
			/// set them.
			/// </summary>
			Controls.Image? imgRiskTrend;
			IPageNote? pageNote;
		}

	}
}


#nullable disable warnings
#pragma warning restore CE0021
