/*
 * Shows a PDF print document in a separate, non-modal WPF window that has a File menu for
 * printing, saving and closing. The window's size and location come from the user host variables
 * under the key "pdfViewer". The bytes are wrapped in a memory stream that stays open for the
 * window's whole life. The window's controls are built only when it loads. The returned deferred
 * completes when the window closes, which is when the stream is released. Printing goes through a
 * nested viewer subclass that shows a Windows Forms print dialog first.
 */
using DevExpress.Xpf.DocumentViewer;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.UserFunctions;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Globalization.Tools;
using Seldavio.UI.Wpf.Themes;
using DialogResult = System.Windows.Forms.DialogResult;
using PrintDialog = System.Windows.Forms.PrintDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace Seldavio.Printing.Four;

[AutoRegister]
public sealed class WpfPdfBinaryPrintDocumentViewerProvider(
    IC<IUserHostVariableService> userHostVariableService,
    IC<IUITranslator> translator,
    IC<IMessageViewer> messageViewer
)
    : IWpfBinaryPrintDocumentViewerProvider
{
    BinaryPrintDocumentType IWpfBinaryPrintDocumentViewerProvider.HandledType => BinaryPrintDocumentType.Pdf;

    IDeferred<ZenonEmpty> IWpfBinaryPrintDocumentViewerProvider.ViewDocument
    (
        BinaryPrintDocument document,
        TString dialogTitle
    )
    {
        // The window title is the translated caption, plus " - " and the translated dialog title
        // when that title is not blank.
        var c = translator.Instance.Translate("Förhandsgranska¤");
        var t = dialogTitle.Translate(translator.Instance);
        if (!string.IsNullOrWhiteSpace(t))
        {
            c += " - " + t;
        }

        var win = new Window
        {
            Title = c
        };
        win.InitWindowSizeAndLocation(userHostVariableService.Instance, "pdfViewer");

        // The stream is not disposed here, because the viewer reads it after Load and it must
        // outlive this method.
        var ms = new MemoryStream(document.Data);
        win.Loaded += (RoutedEventHandler)Load;

        var d = new Deferred<ZenonEmpty>();
        // Closing the window, from the Close menu item or otherwise, completes the deferred and
        // then releases the stream.
        win.Closed += (_, _) =>
        {
            d.Complete(ZenonEmpty.Empty);
            ms.Dispose();
        };

        win.Show();

        return d;

        // The grid has one star column, an auto-height row and a star row that takes the remaining
        // height.
        void Load(object s, RoutedEventArgs e)
        {
            var grid = new Grid
            {
                LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform()
            };

            var gridUi = grid.RowDefinitions;
            grid.ColumnDefinitions.Add
            (
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                }
            );

            gridUi.Add
            (
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                }
            );
            gridUi.Add
            (
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                }
            );

            var viewer = grid.AddElement(new ViewerWithDefaultPrintDialog(), 0, 1, 1, 1);
            viewer.ActualThumbnailsViewerSettings.HideThumbnailsViewer = true;
            viewer.ActualAttachmentsViewerSettings.HideAttachmentsViewer = true;

            // With the built-in command bar hidden, the File menu built below is the only way to
            // print or save.
            viewer.CommandBarStyle = CommandBarStyle.None;

            var fileMnu = new MenuItem
            {
                Header = translator.Instance.Translate("Arkiv¤")
            };
            MenuStyleHelper.SetStyle(fileMnu);

            // If callback is null, the menu item is added but does nothing when clicked.
            void AddMenuItem(string text, Action callback)
            {
                var item = new MenuItem
                {
                    Header = text
                };
                MenuStyleHelper.SetStyle(item);
                if (callback is not null)
                {
                    item.Click += (_, _) => callback();
                }

                fileMnu.Items.Add(item);
            }

            // This calls the overridden Print in ViewerWithDefaultPrintDialog.
            AddMenuItem
            (
                translator.Instance.Translate("Skriv ut¤åtgärd för att skriva ut på papper") + "...",
                () => viewer.Print()
            );
            AddMenuItem
            (
                translator.Instance.Translate("Spara som¤") + " pdf...",
                () =>
                {
                    // The original document bytes are written unchanged, not re-exported from the
                    // viewer. Any dialog or file error is shown as an untranslated message instead
                    // of being thrown.
                    try
                    {
                        using var sfd = new SaveFileDialog
                        {
                            Filter = translator.Instance.Translate("Pdf-filer|*.pdf|Alla filer|*.*¤"),
                            DefaultExt = ".pdf",
                            CheckPathExists = true,
                            OverwritePrompt = true
                        };
                        if (sfd.ShowDialog() == DialogResult.OK)
                        {
                            File.WriteAllBytes(sfd.FileName, document.Data);
                        }
                    }
                    catch (Exception e)
                    {
                        messageViewer.Instance.ShowMessage(e.Message.DontTranslate());
                    }
                }
            );
            fileMnu.Items.Add(new Separator());
            AddMenuItem(translator.Instance.Translate("Stäng¤"), () => win.Close());

            var menu = grid.AddElement(new Menu(), 0, 0, 1, 1);
            menu.Items.Add(fileMnu);

            win.Content = grid;

            // The document source is set last, after the window content is in place.
            viewer.DocumentSource = ms;
        }
    }

    /// <summary>
    /// This subclass replaces the viewer's printing with a Windows Forms print dialog that allows a
    /// page range, which starts at 1 through the page count.
    /// </summary>
    private sealed class ViewerWithDefaultPrintDialog : DevExpress.Xpf.PdfViewer.PdfViewerControl
    {
        private bool CanPrint()
        {
            // No dialog appears unless the document is loaded and has at least one page.
            return Document.IsLoaded && Document.Pages.Any();
        }

        public override void Print()
        {
            if (!CanPrint())
            {
                return;
            }

            using var printDialog = new PrintDialog
            {
                AllowSomePages = true,
                PrinterSettings =
                    {
                        FromPage = 1,
                        ToPage = Document.Pages.Count()
                    }
            };
            // If the dialog is cancelled, or returns anything other than OK, nothing is printed.
            if (printDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            Print(printDialog.PrinterSettings, true, MaxPrintingDpi);
        }
    }
}
