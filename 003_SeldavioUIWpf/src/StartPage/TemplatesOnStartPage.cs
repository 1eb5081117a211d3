/*
 * Builds a start-page section with a header above a two-by-two grid of template tiles. Each tile
 * keeps one template file path under its own key in the user host variable service. At
 * construction every tile starts a delayed reload, which reads its stored path, checks that the
 * file exists and applies the result through the dispatcher. The tile's resulting state decides
 * what a click does: an empty tile asks for a file and stores it, and a tile whose file exists
 * creates a new document from it. A per-tile context menu removes the entry or repoints a missing
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using Seldavio.Services;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.UserFunctions;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Resources;
using System.Windows.Media;
using Seldavio.UI.Wpf.ClientStatus;

namespace Seldavio.UI.Wpf.StartPage
{
    public sealed class TemplatesOnStartPage : PageElementContentControlBase
    {
        private readonly IUITranslator translator;
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Tiles in creation order. Each tile's position here is also the suffix of its setting
        /// key, so this order must stay stable for stored paths to come back to the same tile.
        /// </summary>
        private readonly List<TemplateButton> buttons = new List<TemplateButton>();
        private readonly IUserHostVariableService userHostVariableService;

        private readonly Grid grid;
        private readonly CeTextBlock header;
        /// <summary>
        /// COLS times ROWS fixes the tile count at four, and with it which setting keys, from
        /// templateFile_0 upward, are read.
        /// </summary>
        private const int COLS = 2;
        private const int ROWS = 2;
        /// <summary>
        /// Used as the minimum width and height of the tile columns and rows, and to derive the
        /// caption's maximum width.
        /// </summary>
        private static readonly Size buttonSize = new Size(240, 156);

        public TemplatesOnStartPage(IUITranslator translator, IDispatcher dispatcher, IUserHostVariableService userHostVariableService)
        {
            this.translator = translator;
            this.dispatcher = dispatcher;
            this.userHostVariableService = userHostVariableService;

            var sp = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };

            header = new CeTextBlock(CeVisualElement.StartPageSubHeader, translator.Translate("Mallar¤"));
            sp.Children.Add(header);

            grid = new Grid
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };

            // Each tile column sizes to its content but never below 240 wide. The star column
            // added after the loop absorbs any leftover width instead of spreading it over the
            // tile columns.
            for (int ix = 0; ix < COLS; ix++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Auto),
                    MinWidth = buttonSize.Width,
                });
            }

            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });

            // Rows follow the same pattern: a minimum height of 156 and a trailing star row.
            for (int iy = 0; iy < ROWS; iy++)
            {
                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto),
                    MinHeight = buttonSize.Height,
                });
            }

            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });

            sp.Children.Add(grid);

            // buttons.Count() is read before each Add, so the four tiles get indices 0, 1, 2 and 3
            // in loop order, with the column loop outer and the row loop inner.
            for (int colix = 0; colix < COLS; colix++)
            {
                for (int rowix = 0; rowix < ROWS; rowix++)
                {
                    //child content
                    buttons.Add(grid.AddElement(new TemplateButton(this, buttons.Count()), colix, rowix));

                    grid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(1, GridUnitType.Auto),
                    });
                }
            }

            Content = sp;

            // Starts every tile's delayed load. Tiles stay hidden in the Unknown state until their
            // stored path has been read.
            Reload();
        }

        private void Reload()
        {
            foreach (var button in buttons)
            {
                button.BeginReload();
            }
        }

        /// <summary>
        /// Only the header is retranslated here. Tile captions are file names, and the menu texts
        /// are translated each time a menu is built.
        /// </summary>
        public void UpdateLanguage()
        {
            header.Text = translator.Translate("Mallar¤");
        }

        /// <summary>
        /// One tile bound to one stored template path. Click handling, menu contents and
        /// UpdateState all read currentState, and only BeginReload assigns it.
        /// </summary>
        private sealed class TemplateButton : ContentControl
        {
            /// <summary>
            /// Key holding this tile's template path in the user host variable service. An empty
            /// value means the tile is free.
            /// </summary>
            private readonly string settingKey;
            private readonly TemplatesOnStartPage parent;

            private readonly Border border;
            private enum StateEnum
            {
                /// <summary>
                /// Unknown is set while a reload is pending. Empty means no path is stored,
                /// FileNotFound means the stored file was missing at the last reload, and Template
                /// means it existed.
                /// </summary>
                Unknown,
                Empty,
                FileNotFound,
                Template,
            };

            private StateEnum currentState = StateEnum.Unknown;
            private readonly WpfStateHandler wpfStateHandler;
            private readonly Image templateImage;
            private readonly Image plusImage;
            private readonly SmallImageButton menu;
            private readonly CeTextBlock caption;
            /// <summary>
            /// Path from the last completed reload. It is cleared when each reload starts, so
            /// CreateFromTemplate does not act on a stale path.
            /// </summary>
            private string templateFilename = string.Empty;
            /// <summary>
            /// Token of the newest reload. A delayed load applies its result only if this still
            /// matches, so when reloads overlap, the last one started wins.
            /// </summary>
            private Guid lastCallId;


            public TemplateButton(TemplatesOnStartPage parent, int index)
            {
                this.settingKey = "templateFile_" + index.ToString();
                this.parent = parent;

                Margin = new Thickness(25, 4, 0, 12);

                var imgStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RichButton);

                border = new Border
                {
                    CornerRadius = new CornerRadius(imgStyle.Layout.CornerRadius),
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch
                };

                var grid = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Margin = new Thickness(8, 16, 8, 0),
                };

                grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 24 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 24 });

                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                templateImage = grid.AddElement(new Image(), 1, 0, 1, 2);

                plusImage = grid.AddElement(new Image { VerticalAlignment = VerticalAlignment.Center }, 1, 0, 1, 3);

                menu = grid.AddElement(new SmallImageButton(IconResources.GetIcon(IconEnum.ThreeDotsVertical), parent.translator, TString.Empty, CeVisualElement.SmallImageButton)
                {
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Top,
                }, 2, 0, 1, 1);
                // The context menu is rebuilt on every click, so its items match the state and the
                // file's existence at that moment.
                menu.Click += (s, e) =>
                {
                    var cm = GetSmallButtonContextMenu();
                    menu.ContextMenu = cm;
                    cm.IsOpen = true;
                };

                // The tile margin is 25 left and 0 right, and the inner grid margin is 8 on each
                // side. The caption is therefore limited to 240 - 0 - 25 - 8 - 8 = 199 wide, so
                // long names wrap instead of widening the tile.
                caption = grid.AddElement(new CeTextBlock(CeVisualElement.RichButtonText, string.Empty)
                {
                    TextWrapping = TextWrapping.Wrap,
                    MaxWidth = buttonSize.Width - Margin.Right - Margin.Left - grid.Margin.Right - grid.Margin.Left,
                    TextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 7, 0, 0),
                }, 0, 2, 3, 1);

                border.Child = grid;

                this.Content = border;

                // Every color report from the state handler repaints the tile through UpdateState.
                wpfStateHandler = new WpfStateHandler(this.border, imgStyle, cs =>
                {
                    UpdateState(cs);
                });

                // Clicks act only in Empty and Template. Unknown and FileNotFound match no case
                // and do nothing.
                new ButtonBehaviour(this.border, wpfStateHandler, args =>
                {
                    switch (currentState)
                    {
                        case StateEnum.Empty:
                            {
                                var res = SelectFile();
                                if (res.Success)
                                {
                                    // Stores the chosen path and reloads. Because SelectFile has
                                    // just confirmed that the file exists, the reload normally
                                    // lands in Template.
                                    parent.userHostVariableService.Set(settingKey, res.Value);
                                    BeginReload();
                                }
                                break;
                            }

                        case StateEnum.Template:
                            CreateFromTemplate();
                            break;
                    }
                });
            }

            /// <summary>
            /// Succeeds only when the dialog was confirmed and the chosen file exists.
            /// GetValueOrDefault treats a null dialog result as a cancel.
            /// </summary>
            private ITryResult<string> SelectFile()
            {
                var openFileDlg = new Microsoft.Win32.OpenFileDialog
                {
                    Title = parent.translator.Translate("Välj mallfil¤"),
                    CheckFileExists = true,
                    Multiselect = false,
                    ShowReadOnly = false,
                    Filter = "SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤".ToTranslatable(".seldavio").Translate(parent.translator),
                };

                if (((bool?)openFileDlg.ShowDialog()).GetValueOrDefault() && System.IO.File.Exists(openFileDlg.FileName))
                {
                    return TryResult<string>.GetSuccess(openFileDlg.FileName);
                }
                else
                {
                    return TryResult<string>.Fail;
                }
            }

            /// <summary>
            /// Checks run in this order. A blank path means no reload has completed, so the method
            /// only reloads. An unverified license stops with a message. A missing file shows a
            /// message and reloads, so the tile turns to FileNotFound. Only after these checks is
            /// the document built.
            /// </summary>
            private void CreateFromTemplate()
            {
                if (string.IsNullOrWhiteSpace(templateFilename))
                {
                    BeginReload();
                    return;
                }

                if (!(SeldavioServices.Get<Seldavio.Services.License.ILockVerificationService>().LockVerified))
                {
                    CeMessageBox.Show("Den här funktionen är inte tillgänglig utan giltig licens. Kontakta Seldavio för att uppdatera din licensinformation.¤".ToTranslatable().Translate(parent.translator));
                    return;
                }

                try
                {
                    if (!System.IO.File.Exists(templateFilename))
                    {
                        CeMessageBox.Show("Mallfilen \"[ARG0]\" kunde inte hittas¤".ToTranslatable(templateFilename).Translate(parent.translator));
                        BeginReload();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    CeMessageBox.Show("Det gick inte att skapa dokument från mallen: [ARG0]¤".ToTranslatable(ex.Message).Translate(parent.translator));
                    BeginReload();
                    return;
                }

                var formService = SeldavioServices.Get<IQueryService>();
                var documentService = SeldavioServices.Get<Seldavio.Document.Model.SeldavioDocument.IDocumentService>();
                // The query service hands its answers to this lambda, and NewFromTemplate builds
                // the document from the template path and those answers. On success the result
                // opens in a new editor window; nothing else happens on failure.
                formService.TryCompleteOperation(answers =>
                {
                    return documentService.NewFromTemplate(templateFilename, answers);
                }).AddCallback(res =>
                {
                    if (res.IsSuccess())
                    {
                        SeldavioServices.Get<IEditorWindowService>().CreateAndShow(res.Value);
                    }
                });
            }

            private ContextMenu GetSmallButtonContextMenu()
            {
                var contextMenu = new ContextMenu();

                // Local helper that translates the text, wires the item's click to the given
                // action and applies the menu item style.
                MenuItem getMenuItem(string text, Action action)
                {
                    var menuItem = new MenuItem
                    {
                        Header = parent.translator.Translate(text),
                    };

                    menuItem.Click += (s, e) =>
                    {
                        action();
                    };

                    return menuItem.SetStyle();
                };

                // The create entry appears only in Template, and only if the file still exists
                // when the menu opens.
                if (currentState == StateEnum.Template && System.IO.File.Exists(templateFilename))
                {
                    contextMenu.Items.Add(getMenuItem("Skapa nytt dokument från mall¤", () => CreateFromTemplate()));
                }

                // Stores an empty path, so the reload that follows lands in Empty. BeginReload has
                // already set Unknown, so the immediate UpdateState call repaints from that state.
                contextMenu.Items.Add(getMenuItem("Ta bort mall från startsidan¤", () =>
                {
                    parent.userHostVariableService.Set(settingKey, string.Empty);
                    BeginReload();
                    wpfStateHandler.UpdateState();
                }));

                // Repointing is offered only for a missing file. It uses the same
                // store-then-reload steps as a click on an empty tile.
                if (currentState == StateEnum.FileNotFound)
                {
                    contextMenu.Items.Add(getMenuItem("Peka ut en annan sökväg till filen¤", () =>
                    {
                        var res = SelectFile();
                        if (res.Success)
                        {
                            parent.userHostVariableService.Set(settingKey, res.Value);
                            BeginReload();
                        }
                    }));
                }

                return contextMenu;
            }

            public void UpdateLanguage()
            {
            }

            /// <summary>
            /// Resets the state to Unknown and clears the path at once. After a delay of 100 it
            /// reads the stored path and checks that the file exists. These two steps run before
            /// dispatcher.Invoke, and only the state and visual updates run inside it.
            /// </summary>
            public void BeginReload()
            {
                lastCallId = Guid.NewGuid();
                var nowCallId = lastCallId;

                currentState = StateEnum.Unknown;
                templateFilename = string.Empty;
                Async.DoWithDelay(100, () =>
                {
                    // A missing setting falls back to an empty string, which the branch below
                    // treats as Empty.
                    var filename = parent.userHostVariableService.Get(settingKey).GetValueOrDefault(string.Empty);
                    var fileExist = System.IO.File.Exists(filename);

                    parent.dispatcher.Invoke(() =>
                    {
                        if (lastCallId == nowCallId)
                        {
                            if (string.IsNullOrEmpty(filename))
                            {
                                currentState = StateEnum.Empty;
                                templateFilename = string.Empty;
                                wpfStateHandler.Enabled = true;
                            }
                            else
                            {
                                // A missing file disables the state handler, but UpdateState still
                                // shows the caption and the menu for FileNotFound.
                                wpfStateHandler.Enabled = fileExist;

                                var usefulName = new System.IO.FileInfo(filename).Name;
                                templateFilename = filename;
                                // For example, with AnnualBudgetSummaryForRegions.seldavio the
                                // extension is stripped, leaving 29 characters. That exceeds 28,
                                // so the caption becomes the first 26 characters plus "...", which
                                // gives AnnualBudgetSummaryForRegi...
                                if (usefulName.EndsWith(".seldavio", StringComparison.OrdinalIgnoreCase))
                                {
                                    usefulName = usefulName.Substring(0, usefulName.Length - ".seldavio".Length);
                                }
                                if (usefulName.Length > 28)
                                {
                                    usefulName = usefulName.Substring(0, 26) + "...";
                                }
                                caption.Text = usefulName;
                                currentState = fileExist ? StateEnum.Template : StateEnum.FileNotFound;
                            }

                            // Repaints only after currentState and the caption are set, because
                            // the repaint reads them.
                            wpfStateHandler.UpdateState();
                        }
                    });
                }, ThreadPriority.Normal);
            }

            /// <summary>
            /// Unknown hides the whole tile. Empty shows a faint plus icon without caption or menu.
            /// Template and FileNotFound both show the project icon, the caption and the menu,
            /// painted with the handler's colors.
            /// </summary>
            private void UpdateState(ColorPair colorPair)
            {
                if (currentState == StateEnum.Unknown)
                {
                    border.SetVisibility(false);
                    return;
                }

                border.SetVisibility(true);

                border.Background = colorPair.Background.ToBrush();

                if (currentState == StateEnum.Empty)
                {
                    border.Opacity = 0.3;

                    plusImage.SetVisibility(true);
                    templateImage.SetVisibility(false);

                    // Icons are rendered again at size 64 in the current foreground color on every
                    // repaint, so they follow the state handler's colors.
                    plusImage.Source = IconResources.GetIcon(IconEnum.Add).GetBitmap(64, colorPair.Foreground);

                    caption.SetVisibility(false);
                    menu.SetVisibility(false);
                }
                else
                {
                    border.Opacity = 1;

                    plusImage.SetVisibility(false);
                    templateImage.SetVisibility(true);

                    templateImage.Source = IconResources.GetIcon(IconEnum.Projects).GetBitmap(64, colorPair.Foreground);

                    caption.SetVisibility(true);
                    menu.SetVisibility(true);

                    caption.Background = colorPair.Background.ToBrush();
                    caption.Foreground = colorPair.Foreground.ToBrush();
                }
            }
        }
    }
}
