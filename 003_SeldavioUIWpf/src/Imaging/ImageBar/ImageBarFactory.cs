/*
 * Shows the image list of an IImageBarController as a row of thumbnails and lets the user add,
 * paste, drop, rotate, copy, cut and remove images. The factory resolves its services and hands
 * them to the nested ImageBar, which builds a grid holding a wrap panel of ImageElement thumbnails
 * and, when the controller asks for a drop zone, a camera placeholder and an add button. New
 * images are encoded to bytes, stored in the controller's ImmutableDataManager under an id
 * computed from those bytes, and then added to controller.Images. Every change to that collection,
 * or to a watched image view, runs UpdateList, which fills the panel only while it is in view. The
 * first fill preloads all bytes through Async.Do; later fills reuse thumbnails whose key still
 * matches and build new ones for the rest.
 */
using Seldavio.Data.Contract;
using Seldavio.Data.Impl;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services.FileSystem;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Clipboarding;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.QuestionResolvers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Orientation = System.Windows.Controls.Orientation;

namespace Seldavio.UI.Wpf.Imaging.ImageBar
{
    /// <summary>
    /// Creates ImageBar controls on demand; each Create call builds a new, independent bar.
    /// </summary>
    [AutoRegister]
    public sealed class ImageBarFactory : IImageBarFactory
    {
        private static readonly ILogger logger = Logger.GetLogger<ImageBarFactory>();
        /// <summary>
        /// Wrappers held by the factory; the Instance of each is read in Create, not in the
        /// constructor.
        /// </summary>
        private readonly IC<IUITranslator> translator;
        private readonly IC<IImageEncoderService> imageEncoderService;
        private readonly IC<IWpfDispatcher> dispatcher;
        private readonly IC<IQuestionResolverManager> questionResolver;
        private readonly IC<IInspectImageService> inspectImageService;

        public ImageBarFactory(
            IC<IUITranslator> translator,
            IC<IImageEncoderService> imageEncoderService,
            IC<IWpfDispatcher> dispatcher,
            IC<IQuestionResolverManager> questionResolver,
            IC<IInspectImageService> inspectImageService
        )
        {
            this.translator = translator;
            this.imageEncoderService = imageEncoderService;
            this.dispatcher = dispatcher;
            this.questionResolver = questionResolver;
            this.inspectImageService = inspectImageService;
        }

        /// <summary>
        /// Reads every dependency's Instance at this point and passes it to a new ImageBar, so the
        /// bar holds the plain services rather than the wrappers.
        /// </summary>
        IImageBar IImageBarFactory.Create(IImageBarController controller)
        {
            return new ImageBar(controller, translator.Instance, imageEncoderService.Instance, dispatcher.Instance, questionResolver.Instance, inspectImageService.Instance);
        }
        /// <summary>
        /// The control itself: a Border whose child grid holds the thumbnail wrap panel in the
        /// first column and, in drop-zone mode, an add button in the second. It also acts as the
        /// paste target the controller can call into.
        /// </summary>
        private sealed class ImageBar : Border, IImageBar, ITranslatableContent, IDisposable, IImagePasteTarget
        {
            private readonly Grid grid;
            /// <summary>
            /// Wraps the wrap panel so that UpdateList can ask whether the panel is in view and put
            /// off the first, costly fill until then.
            /// </summary>
            private readonly VirtualVisualElement<WrapPanel> imagePanel;
            private readonly IImageBarController controller;
            private readonly IUITranslator translator;
            private readonly IImageEncoderService imageEncoderService;
            private readonly IWpfDispatcher dispatcher;
            private readonly IInspectImageService inspectImageService;
            /// <summary>
            /// Style used for every thumbnail; the bar's own background comes from a different
            /// style chosen in the constructor.
            /// </summary>
            private readonly ICeElementStyle elementStyle;
            /// <summary>
            /// Backing field for IsReadOnly; the mouse-up and context-menu handlers also read it
            /// directly, so it must only be changed through the property so the children stay in
            /// step.
            /// </summary>
            private bool isReadOnly;
            /// <summary>
            /// Stays null unless ShowDropZone is set; every use is guarded by that flag.
            /// </summary>
            private readonly SmallImageButton addButton;
            private readonly Image cameraImage;

            /// <summary>
            /// Builds the whole visual tree once, wires mouse, drop and add-button handlers, fills
            /// the list, and then subscribes to the controller's collection so later changes reach
            /// UpdateList.
            /// </summary>
            public ImageBar(
                IImageBarController controller,
                IUITranslator translator,
                IImageEncoderService imageEncoderService,
                IWpfDispatcher dispatcher,
                IQuestionResolverManager questionResolver,
                IInspectImageService inspectImageService
            )
            {
                this.controller = controller;
                this.translator = translator;
                this.imageEncoderService = imageEncoderService;
                this.dispatcher = dispatcher;
                this.inspectImageService = inspectImageService;
                this.elementStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.ImageBarElement);
                // The bar's background comes from the drop-zone style or from the second style,
                // depending on ShowDropZone.
                var style = controller.ShowDropZone ? WpfStylist.VisualTheme.GetStyle(CeVisualElement.ImageBar) : WpfStylist.VisualTheme.GetStyle(CeVisualElement.ImageBarV2);
                Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush();

                grid = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush()
                };

                // First column takes the remaining width for thumbnails, second sizes to the add
                // button; the single row is at least 20 units high so an empty bar still shows.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), MinHeight = 20 });
                // Right-click on empty bar space opens a menu holding only the paste item.
                // Thumbnail clicks mark the event handled, and a handled MouseUp does not reach
                // this handler, so a thumbnail's own menu is not replaced.
                grid.MouseUp += (s, e) =>
                {
                    // In read-only mode any menu left over from earlier is dropped and no menu is
                    // shown.
                    if (isReadOnly)
                    {
                        grid.ContextMenu = null;
                        return;
                    }

                    if (e.ChangedButton == MouseButton.Right)
                    {
                        ShowContextMenu(GetPasteMenu().ToSingleElementArray());
                    }
                };
                Child = grid;

                // The wrap panel follows the controller's orientation and always runs left to
                // right so thumbnails keep the collection's order.
                var wrapPanel = grid.AddElement(new WrapPanel
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    FlowDirection = FlowDirection.LeftToRight,
                    Orientation = controller.Orientation,
                    Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush()
                }, 0, 0);

                // The callback given here runs UpdateList, which fills the panel as soon as
                // IsInView reports true.
                this.imagePanel = new VirtualVisualElement<WrapPanel>(wrapPanel, () =>
                {
                    UpdateList();
                    logger.Debug($"First visible panel: {Guid.NewGuid()}");
                });

                // The camera icon spans both grid columns and acts as the placeholder;
                // DoUpdateList shows it only while the image collection is empty.
                if (controller.ShowDropZone)
                {
                    cameraImage = grid.AddElement(new Image
                    {
                        Source = IconResources.GetIcon(IconEnum.Camera).GetBitmap(48, style.ColorMap.Get(WpfControlState.Default).Foreground),
                        Margin = new Thickness(5, 8, 5, 8),
                        MaxHeight = 20,
                        MinHeight = 20,
                        MaxWidth = 20,
                        MinWidth = 20,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center
                    }, 0, 0, 2, 1);
                }

                // Drops are accepted on the whole grid; UpdateIsReadOnly turns AllowDrop off again
                // in read-only mode.
                grid.AllowDrop = true;
                grid.Drop += (s, e) =>
                {
                    if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    {
                        string[]? filenames = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                        // Only an actual non-empty file list is handled; other drop formats fall
                        // through unhandled.
                        if (filenames != null && !filenames.IsNullOrEmpty())
                        {
                            // Files that are not a known image format are skipped silently, and
                            // load errors are only logged (showError is false), so a mixed drop
                            // adds the images it can read.
                            foreach (string filename in filenames.Where(x => BitmapSourceUtil.IsKnownImageFormat(x)))
                            {
                                AddImageFromFile(filename, showError: false);
                            }

                            // The drop counts as handled even when every file was filtered out.
                            e.Handled = true;
                        }
                    }
                };

                // The icon hints at the mode: a camera for single-image mode, an images icon when
                // several are allowed.
                var icon = controller.SingleImageMode ? IconEnum.Camera : IconEnum.Images;
                if (controller.ShowDropZone)
                {
                    addButton = grid.AddElement(new SmallImageButton(IconResources.GetIcon(icon), translator, "Välj en bild från filsystemet¤".ToTranslatable(), CeVisualElement.SmallImageButton), 1, 0);
                    addButton.Click += (s, e) =>
                    {
                        // Builds the dialog's pattern list from the known extensions; for
                        // extensions .png and .jpg the term becomes "*.png;*.jpg", and it fills
                        // both placeholders of the translatable filter text (the shown label and
                        // the pattern).
                        string term = string.Join(";", BitmapSourceUtil.KnownImageExtensions.Select(x => "*" + x));
                        var question = OpenFileQuestionResolver.GetQuestion(
                            id: "openImageFile",
                            title: "Välj bildfil¤".ToTranslatable(),
                            filter: "Bildfiler ([ARG0])|[ARG1]|Alla filer (*.*)|*.*¤".ToTranslatable(term, term),
                            defaultDirectory: string.Empty,
                            defaultFileName: string.Empty,
                            directoryType: UserDirectoryType.Documents);

                        // The answer arrives through a callback; an empty or blank filename means
                        // nothing was chosen, and then nothing is added.
                        questionResolver.Resolve(question)
                            .AddCallback(a =>
                            {
                                string filename = OpenFileQuestionResolver.GetFilename(a);
                                if (!string.IsNullOrWhiteSpace(filename))
                                {
                                    // Unlike drops, a file chosen in the dialog reports a load
                                    // failure to the user in a message box.
                                    AddImageFromFile(filename, showError: true);
                                }
                            });
                    };
                    addButton.Margin = new Thickness(8);
                    addButton.HorizontalAlignment = HorizontalAlignment.Left;
                    addButton.VerticalAlignment = VerticalAlignment.Top;
                }

                // Fills the list once now; if the panel is not yet in view this returns at once
                // and the virtual element's callback does the first fill later.
                UpdateList();
                // Any add, remove, clear or reorder of the controller's images rebuilds the panel
                // through UpdateList.
                controller.Images.CollectionChanged += (s, e) =>
                {
                    this.UpdateList();
                };
            }

            /// <summary>
            /// Loads a file as a bitmap and adds it. Any exception from building the URI, decoding
            /// or adding is caught, always logged, and shown to the user only when showError is
            /// true.
            /// </summary>
            public void AddImageFromFile(string filename, bool showError)
            {
                try
                {
                    var bitmapImage = new BitmapImage(new Uri(filename));
                    this.AddImage(bitmapImage);
                }
                catch (Exception ex)
                {
                    if (showError)
                    {
                        CeMessageBox.Show(
                        message: "Kunde inte ladda bilddata från filen \"[ARG0]\" ([ARG1])¤".ToTranslatable(filename, ex.Message),
                        this.translator,
                        icon: IconEnum.Error);
                    }

                    logger.Error(ex);
                }
            }

            /// <summary>
            /// Builds a paste item; its enabled state is read from the clipboard once, when the
            /// menu is built, not when it is clicked.
            /// </summary>
            private MenuItem GetPasteMenu()
            {
                var paste = new MenuItem
                {
                    Header = translator.Translate("Klistra in¤"),
                };
                paste.Click += (s, e) =>
                {
                    this.PasteImageFromClipboard();
                };
                paste.IsEnabled = ClipboardImageHelper.ClipboardContainsImages();
                return paste;
            }

            /// <summary>
            /// Opens a menu with the given items at the mouse, scaled the same way as the rest of
            /// the interface by the scale-transform service.
            /// </summary>
            private void ShowContextMenu(IReadOnlyList<MenuItem> items)
            {
                var contextMenu = new ContextMenu();
                var scaleService = SeldavioServices.Get<IScaleTransformService>();
                contextMenu.LayoutTransform = scaleService.GetScaleTransform();
                foreach (var item in items)
                {
                    contextMenu.Items.Add(item);
                }

                // The menu is attached to the outer grid even when the click came from a
                // thumbnail, so each new menu replaces the previous one there.
                grid.ContextMenu = contextMenu;
                contextMenu.IsOpen = true;
            }

            /// <summary>
            /// Pushes the current read-only flag to the add button, the drop target and every
            /// thumbnail; new thumbnails get the flag when DoUpdateList creates them.
            /// </summary>
            private void UpdateIsReadOnly()
            {
                // The add button exists only in drop-zone mode, so it is touched only then.
                if (controller.ShowDropZone)
                {
                    WpfExtensions.SetVisibility(addButton, !isReadOnly);
                }

                grid.AllowDrop = !isReadOnly;

                foreach (var childImage in imagePanel.Element.Children.OfType<ImageElement>())
                {
                    childImage.IsReadOnly = isReadOnly;
                }
            }

            /// <summary>
            /// Setting the same value again does nothing; only a real change walks the children.
            /// </summary>
            public bool IsReadOnly
            {
                get => isReadOnly;
                set
                {
                    if (value != isReadOnly)
                    {
                        isReadOnly = value;
                        this.UpdateIsReadOnly();
                    }
                }
            }
            FrameworkElement IImageBar.Element => this;
            IImagePasteTarget IImageBar.ImagePasteTarget => this;

            /// <summary>
            /// Adds every image found on the clipboard. An empty clipboard, or any exception while
            /// reading or adding, gives Fail; images added before an exception stay in the
            /// collection.
            /// </summary>
            public ITryResult<ZenonEmpty> PasteImageFromClipboard()
            {
                if (ClipboardImageHelper.ClipboardContainsImages())
                {
                    try
                    {
                        foreach (var bitmapSource in ClipboardImageHelper.ClipboardToBitmapSourceList())
                        {
                            this.AddImage(bitmapSource);
                        }

                        return TryResult<ZenonEmpty>.GetSuccess(ZenonEmpty.Empty);
                    }
                    catch
                    {
                    }
                }

                return TryResult<ZenonEmpty>.Fail;
            }

            /// <summary>
            /// Encodes the bitmap, stores the bytes under an id derived from them, and only then
            /// points a new image view at that id and adds it to the collection.
            /// </summary>
            private void AddImage(BitmapSource bitmapSource)
            {
                var imageView = controller.Images.New();
                // Encoding first means the id depends on the encoded bytes, so the same picture
                // added twice gets the same data id.
                var bytes = imageEncoderService.ToBytes(bitmapSource);
                var imageId = ImmutableDataId.GetId(bytes);
                var addImageResult = controller.ImmutableDataManager.Add(imageId, new ByteArrayImmutableDataReader(bytes));
                // When the data manager refuses the bytes, its message is shown and the new view
                // is never added to the collection.
                if (!addImageResult)
                {
                    CeMessageBox.Show(
                        addImageResult.Message,
                        this.translator,
                        icon: IconEnum.Error);

                    return;
                }

                imageView.DataId = imageId;
                // New images always start unrotated, whatever rotation other images have.
                imageView.Rotation = ImageRotationEnum.None;
                // In single-image mode the existing images are cleared first, so the collection
                // ends with exactly the new one.
                if (controller.SingleImageMode)
                {
                    controller.Images.Clear();
                }

                controller.Images.Add(imageView);
            }

            /// <summary>
            /// Reads and decodes an image's stored bytes and applies its rotation. Missing data
            /// gives a grey question-mark icon instead of null, so the thumbnail still shows
            /// something.
            /// </summary>
            private BitmapSource? ResolveBitmap(IImageView imageView)
            {
                var bytes = controller.ImmutableDataManager.TryGetReader(imageView.DataId);
                if (!bytes.Success)
                {
                    return IconResources.GetIcon(IconEnum.Question).GetBitmap(48, WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_166));
                }

                var bitmap = imageEncoderService.FromBytes(bytes.Value.ToByteArray());
                return bitmap.Rotate(imageView.Rotation);
            }

            /// <summary>
            /// Guards the first fill: Uninitialized starts the async preload, Loading ignores
            /// further updates, and Initialized rebuilds directly.
            /// </summary>
            private enum InitState
            {
                Uninitialized,
                Loading,
                Initialized
            }

            private InitState initState = InitState.Uninitialized;

            /// <summary>
            /// Identity of a shown thumbnail: its position, data id, rotation and view. A change in
            /// any of these makes DoUpdateList treat the thumbnail as outdated.
            /// </summary>
            private sealed record ImageKeyData(int Index, ImmutableDataId DataId, ImageRotationEnum Rotation, IImageView ImageView) { }

            /// <summary>
            /// Compares keys field by field, using the shared comparers for data ids and views so
            /// that equal ids that are different instances still match.
            /// </summary>
            private sealed class ImageKeyDataComparer : EqualityComparerBase<ImageKeyData>
            {
                protected override bool AreNonNullEqual(ImageKeyData x, ImageKeyData y)
                    => x.Index == y.Index
                    && x.Rotation == y.Rotation
                    && ImmutableDataIdComparer.Instance.Equals(x.DataId, y.DataId)
                    && ImageViewComparer.Instance.Equals(x.ImageView, y.ImageView);

                /// <summary>
                /// XOR of the same four parts used by AreNonNullEqual, so keys that are equal there
                /// also hash alike.
                /// </summary>
                protected override int GetNonNullHashCode(ImageKeyData obj)
                    => obj.Index
                    ^ obj.Rotation.GetHashCode()
                    ^ ImmutableDataIdComparer.Instance.GetHashCode(obj.DataId)
                    ^ ImageViewComparer.Instance.GetHashCode(obj.ImageView);
            }

            private static readonly ImageKeyDataComparer imageKeyDataComparer = new ImageKeyDataComparer();

            /// <summary>
            /// One thumbnail: a fixed-size rounded tile showing the bitmap, with rotate and delete
            /// buttons on a dark strip and a right-click menu. It also watches its image view so
            /// property changes refresh the whole bar.
            /// </summary>
            private sealed class ImageElement : Border, ITranslatableContent
            {
                /// <summary>
                /// Held so Dispose can unsubscribe; it is null when the view does not raise
                /// property-change events.
                /// </summary>
                private INotifyPropertyChanged? notifyPropertyChanged;
                private readonly ImageBar parent;
                private readonly StackPanel buttonList;
                private bool isReadOnly;
                /// <summary>
                /// The bitmap is decoded and rotated by the caller; the tile only displays it and
                /// works out its size from it.
                /// </summary>
                public ImageElement(ICeElementStyle elementStyle, ImageBar parent, ImageKeyData imageKeyData, BitmapSource bitmap, IUITranslator translator, IImageBarController controller
                )
                {
                    this.parent = parent;
                    this.ImageKeyData = imageKeyData;

                    var imageView = imageKeyData.ImageView;

                    // When the view reports property changes (for example a new rotation), the
                    // parent rebuilds its list; the changed key then makes DoUpdateList replace
                    // this tile with a freshly rotated one.
                    this.notifyPropertyChanged = imageView as INotifyPropertyChanged;
                    if (this.notifyPropertyChanged != null)
                    {
                        this.notifyPropertyChanged.PropertyChanged += this.PropertyChanged;
                    }

                    // Deleting goes through the controller's image service, not straight to the
                    // collection.
                    void RemoveImage(IImageView image)
                    {
                        parent.controller.ImageService.RemoveImage(image, parent.controller.Images);
                    }

                    CornerRadius = new CornerRadius(elementStyle.Layout.CornerRadius);
                    Margin = elementStyle.Layout.Margin;
                    // Height is fixed at 148 and width follows the aspect ratio, held between 90
                    // and 1.4 times the height. A 400x300 bitmap gives 148*400/300 = 197.33; a
                    // 1000x200 one is capped at 207.2; a 100x400 one is raised to 90.
                    var height = 148.0;
                    var width = Math.Max(90, Math.Min(height * 1.4, height * bitmap.Width / bitmap.Height));
                    // When a maximum width is set and exceeded, the tile shrinks in proportion:
                    // with a maximum of 150 and width 197.33, height becomes 148/197.33*150 =
                    // 112.5 and width 150.
                    if (controller.ImageMaxWidth.HasValue)
                    {
                        if (width > controller.ImageMaxWidth.Value)
                        {
                            height = (height / width) * controller.ImageMaxWidth.Value;
                            width = controller.ImageMaxWidth.Value;
                        }
                    }

                    // Min and max are set equal so the tile keeps exactly this size whatever the
                    // wrap panel offers.
                    this.MaxHeight = height;
                    this.MinHeight = height;
                    this.MaxWidth = width;
                    this.MinWidth = width;

                    CornerRadius = new CornerRadius(elementStyle.Layout.CornerRadius);
                    var grid = new Grid
                    {
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                    };
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    // This border exists only as the shape for the image's opacity mask; it
                    // occupies the same cells as the image so the mask matches the image's area.
                    var mask = grid.AddElement(new Border
                    {
                        CornerRadius = new CornerRadius(elementStyle.Layout.CornerRadius),
                        Background = elementStyle.ColorMap.Get(WpfControlState.Default).Background.ToBrush()
                    }, 0, 0, 1, 2);

                    // UniformToFill fills the whole tile and crops overflow, so the thumbnail
                    // never shows empty bars.
                    var image = grid.AddElement(new ImageWithChessBoardBackground
                    {
                        Source = bitmap,
                        Stretch = Stretch.UniformToFill,
                        Cursor = Cursors.Hand,
                    }, 0, 0, 1, 2);

                    // The tooltip shows the same bitmap at its natural size.
                    image.ToolTip = new ImageWithChessBoardBackground
                    {
                        Source = bitmap,
                        Stretch = Stretch.None
                    };

                    // Masking the image with the rounded border clips its corners to the tile's
                    // corner radius.
                    image.OpacityMask = new VisualBrush(mask);
                    // Only single clicks act: left opens the inspector with the bitmap, right
                    // opens a menu. Both mark the event handled so the bar's own paste menu does
                    // not open as well.
                    image.MouseUp += (s, e) =>
                    {
                        if (e.ClickCount == 1)
                        {
                            if (e.ChangedButton == MouseButton.Left)
                            {
                                parent.inspectImageService.Show(bitmap);
                                e.Handled = true;
                            }
                            else if (e.ChangedButton == MouseButton.Right)
                            {
                                // Builds a menu item with a translated label that runs the given
                                // action on click.
                                MenuItem GetMenuItem(string untranslated, Action callback)
                                {
                                    var menuItem = new MenuItem
                                    {
                                        Header = translator.Translate(untranslated),
                                    };

                                    menuItem.Click += (s, e) =>
                                    {
                                        callback();
                                    };
                                    return menuItem;
                                }

                                // In read-only mode the menu offers copy only.
                                if (isReadOnly)
                                {
                                    parent.ShowContextMenu(new[]
                                    {
                                        GetMenuItem("Kopiera¤", () =>
                                        {
                                            ClipboardImageHelper.SetImageToClipboard(bitmap);
                                        })
                                    });

                                    e.Handled = true;
                                    return;
                                }

                                // The editable menu offers cut, copy, paste, rotate both ways and
                                // delete. Cut removes the view straight from the collection, while
                                // delete goes through RemoveImage and the image service.
                                parent.ShowContextMenu(new[]
                                {
                                    GetMenuItem("Klipp ut¤", () =>
                                    {
                                        ClipboardImageHelper.SetImageToClipboard(bitmap);
                                        controller.Images.Remove(imageView);
                                    }),

                                    GetMenuItem("Kopiera¤", () =>
                                    {
                                        ClipboardImageHelper.SetImageToClipboard(bitmap);
                                    }),

                                    parent.GetPasteMenu(),

                                    GetMenuItem("Rotera bild 90 grader åt vänster¤", () =>
                                    {
                                        imageView.Rotation = imageView.Rotation.NextCounterClockwise();
                                    }),

                                    GetMenuItem("Rotera bild 90 grader åt höger¤", () =>
                                    {
                                        imageView.Rotation = imageView.Rotation.NextClockwise();
                                    }),

                                    GetMenuItem("Ta bort bild¤", () =>
                                    {
                                        RemoveImage(imageView);
                                    })
                                });

                                e.Handled = true;
                            }
                        }
                    };

                    // A translucent black strip holding the rotate and delete buttons; hidden in
                    // read-only mode.
                    buttonList = grid.AddElement(new StackPanel
                    {
                        HorizontalAlignment = HorizontalAlignment.Right,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Orientation = Orientation.Horizontal,
                        Background = Color.FromArgb(40, 0, 0, 0).ToBrush()
                    }, 0, 1, 1, 1);

                    // Rotation buttons only change the view's rotation; the rebuild that shows it
                    // comes from the property-change or collection-change handlers.
                    var buttonRotateCounterClockwise = buttonList.Add(new SmallImageButton(IconResources.GetIcon(IconEnum.RotateLeft), translator, "Rotera bild 90 grader åt vänster¤".ToTranslatable(), CeVisualElement.SmallImageButton));
                    buttonRotateCounterClockwise.Click += (s, e) =>
                    {
                        imageView.Rotation = imageView.Rotation.NextCounterClockwise();
                    };

                    var buttonRotateClockwise = buttonList.Add(new SmallImageButton(IconResources.GetIcon(IconEnum.RotateRight), translator, "Rotera bild 90 grader åt höger¤".ToTranslatable(), CeVisualElement.SmallImageButton));
                    buttonRotateClockwise.Click += (s, e) =>
                    {
                        imageView.Rotation = imageView.Rotation.NextClockwise();
                    };

                    var btnRemove = buttonList.Add(new SmallImageButton(IconResources.GetIcon(IconEnum.Trashcan), translator, "Ta bort bild¤".ToTranslatable(), CeVisualElement.SmallImageButton));
                    btnRemove.Click += (s, e) =>
                    {
                        RemoveImage(imageView);
                    };

                    // A soft shadow offset down and to the right gives the tile some depth.
                    DropShadowEffect glowEffect = new DropShadowEffect
                    {
                        BlurRadius = 8.0,
                        Color = Colors.Black,
                        Opacity = 0.2,
                        Direction = 310,
                        ShadowDepth = 6
                    };

                    // The border switches between the default and hot foreground colours as the
                    // mouse enters and leaves.
                    var borderThicknessStyle = new Thickness(elementStyle.Layout.BorderThickness);
                    var cold = elementStyle.ColorMap.Get(WpfControlState.Default).Foreground.ToBrush();
                    var hot = elementStyle.ColorMap.Get(WpfControlState.Hot).Foreground.ToBrush();
                    BorderThickness = borderThicknessStyle;
                    BorderBrush = cold;
                    MouseEnter += (sender, e) => BorderBrush = hot;
                    MouseLeave += (sender, e) => BorderBrush = cold;
                    SetValue(EffectProperty, glowEffect);
                    Child = grid;
                    // Runs once with the default false flag; the creator's IsReadOnly initializer
                    // then hides the buttons if needed, since the setter acts only on a change.
                    this.UpdateIsReadonly();
                }

                /// <summary>
                /// Only the button strip depends on the flag; the right-click handler reads
                /// isReadOnly itself.
                /// </summary>
                private void UpdateIsReadonly()
                {
                    WpfExtensions.SetVisibility(buttonList, !isReadOnly);
                }

                public bool IsReadOnly
                {
                    get => isReadOnly;
                    set
                    {
                        if (isReadOnly != value)
                        {
                            isReadOnly = value;
                            this.UpdateIsReadonly();
                        }
                    }
                }

                /// <summary>
                /// Key the tile was built for; DoUpdateList compares it against the current
                /// collection to decide whether the tile can be kept.
                /// </summary>
                public ImageKeyData ImageKeyData { get; }

                /// <summary>
                /// Any property change on the view, whatever the property, refreshes the whole bar.
                /// </summary>
                private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
                {
                    parent.UpdateList();
                }

                /// <summary>
                /// Unsubscribes from the view so a discarded tile no longer triggers refreshes;
                /// calling it twice is harmless because the field is cleared.
                /// </summary>
                public void Dispose()
                {
                    if (this.notifyPropertyChanged != null)
                    {
                        this.notifyPropertyChanged.PropertyChanged -= this.PropertyChanged;
                        this.notifyPropertyChanged = null;
                    }
                }

                void ITranslatableContent.UpdateLanguage()
                {
                }
            }

            void IDisposable.Dispose() { }
            void ITranslatableContent.UpdateLanguage()
            {
            }

            /// <summary>
            /// Entry point for all refreshes. It does nothing while the panel is out of view. The
            /// first call in view preloads bytes for every current image before building, calls
            /// during that load are dropped, and once loaded each call rebuilds at once.
            /// </summary>
            private void UpdateList()
            {
                if (!imagePanel.IsInView)
                {
                    return;
                }

                // Images in the collection before the bar is first shown are read in one batch
                // instead of one by one during building.
                if (initState == InitState.Uninitialized)
                {
                    initState = InitState.Loading;
                    // Takes a snapshot of the ids up front, so the preload works on a fixed list
                    // even if the collection changes meanwhile.
                    var images = controller.Images.Select(x => x.DataId).ToArray();
                    Async.Do(
                        work: () =>
                        {
                            // Ids whose reader cannot be obtained are left out of the dictionary;
                            // createElement then falls back to ResolveBitmap, which gives the
                            // question-mark icon.
                            var data = new Dictionary<ImmutableDataId, byte[]>(ImmutableDataIdComparer.Instance);
                            foreach (var dataId in images)
                            {
                                var readerResult = controller.ImmutableDataManager.TryGetReader(dataId);
                                if (readerResult.Success)
                                {
                                    data[dataId] = readerResult.Value.ToByteArray();
                                }
                            }

                            return data;
                        },
                        callback: data =>
                        {
                            // The result is handed to the dispatcher, where initState changes and
                            // the panel is built. DoUpdateList reads the collection as it is then,
                            // so images added during the load are built without preloaded bytes.
                            dispatcher.InvokeAsync(
                                action: () =>
                                {
                                    this.initState = InitState.Initialized;
                                    this.DoUpdateList(data);
                                },
                                priority: DispatcherPriority.Normal);
                        });

                    // Leaves straight after starting the load; the dispatcher callback does the
                    // first build.
                    return;
                }

                if (initState == InitState.Initialized)
                {
                    DoUpdateList();
                }
            }

            /// <summary>
            /// Makes the panel's thumbnails match controller.Images in order. When the existing
            /// tiles are a matching prefix of the collection it only appends. Otherwise it clears
            /// the panel and rebuilds, reusing tiles whose key still matches and disposing the
            /// rest.
            /// </summary>
            private void DoUpdateList(IReadOnlyDictionary<ImmutableDataId, byte[]>? preloadedData = null)
            {
                // Snapshots the current tiles before the panel is changed.
                var childImages = imagePanel.Element.GetChildren().OfType<ImageElement>().ToArray();
                // Builds a key for each view together with its position in the collection.
                var images = controller.Images
                    .WithIndex()
                    .Select(x => new ImageKeyData(x.Index, x.Item.DataId, x.Item.Rotation, x.Item))
                    .ToArray();

                // Makes a tile for one key, using preloaded bytes when present and otherwise
                // reading them through ResolveBitmap; the new tile takes the bar's current
                // read-only flag.
                ImageElement createElement(ImageKeyData imageKeyData)
                {
                    BitmapSource? bitmap;
                    if (preloadedData == null || !preloadedData.TryGetValue(imageKeyData.ImageView.DataId, out var bytes))
                    {
                        bitmap = ResolveBitmap(imageKeyData.ImageView);
                    }
                    else
                    {
                        bitmap = imageEncoderService.FromBytes(bytes).Rotate(imageKeyData.ImageView.Rotation);
                    }

                    // Falls back to the question-mark icon so a tile is always created.
                    if (bitmap == null)
                    {
                        bitmap = IconResources.GetIcon(IconEnum.Question).GetBitmap(48, WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_166));
                    }

                    return new ImageElement(elementStyle, this, imageKeyData, bitmap, translator, controller)
                    {
                        IsReadOnly = isReadOnly
                    };
                }

                // Fewer images than tiles always needs a rebuild; otherwise every existing tile
                // must match the key at the same index.
                var requiresRemove = images.Length < childImages.Length;
                if (!requiresRemove)
                {
                    // Example: tiles [A,B] and images [A,B,C] all match, so C is only appended;
                    // images [B,A] fail at index 0 and force a rebuild.
                    for (int i = 0; i < childImages.Length; ++i)
                    {
                        if (!imageKeyDataComparer.Equals(images[i], childImages[i].ImageKeyData))
                        {
                            requiresRemove = true;
                            break;
                        }
                    }
                }

                if (requiresRemove)
                {
                    // Because the key includes the index, a tile is reused only if its image keeps
                    // the same position, data and rotation; after [A,B] becomes [B,A] both tiles
                    // are rebuilt.
                    var newDictionary = childImages.ToDictionarySafe(x => x.ImageKeyData, x => x, imageKeyDataComparer);
                    imagePanel.Element.Children.Clear();
                    foreach (var imageKeyData in images)
                    {
                        // A matched tile is taken out of the dictionary, so it cannot be reused
                        // twice and is not disposed below.
                        if (newDictionary.TryGetValue(imageKeyData, out var existingElement))
                        {
                            newDictionary.Remove(imageKeyData);
                            imagePanel.Element.Children.Add(existingElement);
                            continue;
                        }

                        imagePanel.Element.Children.Add(createElement(imageKeyData));
                    }

                    // Tiles left in the dictionary no longer appear in the panel; disposing them
                    // stops their property-change handlers.
                    foreach (var item in newDictionary)
                    {
                        item.Value.Dispose();
                    }
                }
                else
                {
                    // No mismatch was found, so only the images past the existing tiles need new
                    // tiles.
                    if (images.Length > childImages.Length)
                    {
                        foreach (var imageKeyData in images.Skip(childImages.Length))
                        {
                            imagePanel.Element.Children.Add(createElement(imageKeyData));
                        }
                    }
                }

                // The camera placeholder exists only in drop-zone mode and is shown only while
                // there are no images.
                if (controller.ShowDropZone)
                {
                    WpfExtensions.SetVisibility(cameraImage, images.Length == 0);
                }
            }
        }
    }
}
