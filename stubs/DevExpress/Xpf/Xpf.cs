// Stand-in for DevExpress WPF: DevExpress.Xpf.Core.ApplicationThemeHelper, DevExpress.Xpf.DocumentViewer.CommandBarStyle
// and DevExpress.Xpf.PdfViewer.PdfViewerControl. The viewer reads the PDF with PDFsharp and shows its
// page count (no PDF renderer here); Print hands the file to the system's "print" verb.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.DocumentViewer;
using PdfSharp.Pdf.IO;

namespace DevExpress.Xpf.Core
{
    public static class ApplicationThemeHelper
    {
        public static bool UseLegacyDefaultTheme { get; set; }
    }
}

namespace DevExpress.Xpf.DocumentViewer
{
    public enum CommandBarStyle { Ribbon, Bars, None }
}

namespace DevExpress.Xpf.PdfViewer
{
    public sealed class PdfThumbnailsViewerSettings
    {
        public bool HideThumbnailsViewer { get; set; }
    }

    public sealed class PdfAttachmentsViewerSettings
    {
        public bool HideAttachmentsViewer { get; set; }
    }

    public sealed class PdfPage
    {
    }

    public sealed class PdfDocument(byte[] data)
    {
        public byte[] Data { get; } = data;
        public bool IsLoaded => Pages.Any();
        public IEnumerable<PdfPage> Pages { get; } = data.Length == 0 ? [] : Enumerable
            .Range(1, PdfReader.Open(new MemoryStream(data), PdfDocumentOpenMode.InformationOnly).PageCount)
            .Select(_ => new PdfPage()).ToArray();
    }

    public class PdfViewerControl : ContentControl
    {
        private object? documentSource;

        public PdfThumbnailsViewerSettings ActualThumbnailsViewerSettings { get; } = new();
        public PdfAttachmentsViewerSettings ActualAttachmentsViewerSettings { get; } = new();
        public CommandBarStyle CommandBarStyle { get; set; }
        public int MaxPrintingDpi { get; set; }
        public PdfDocument Document { get; private set; } = new([]);

        /// <summary>A stream holding the PDF.</summary>
        public object? DocumentSource
        {
            get => documentSource;
            set
            {
                documentSource = value;
                using var ms = new MemoryStream();
                (value as Stream)?.CopyTo(ms);
                Document = new PdfDocument(ms.ToArray());
                Content = new TextBlock { Text = $"PDF: {Document.Pages.Count()} pages", Margin = new System.Windows.Thickness(12) };
            }
        }

        public virtual void Print() => Print(new PrinterSettings(), true, MaxPrintingDpi);

        /// <summary>
        /// This stub ignores the printer settings, status flag and DPI cap, unlike DevExpress,
        /// which prints with the given settings.
        /// </summary>
        public void Print(PrinterSettings printerSettings, bool showPrintStatus, int maxPrintingDpi)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllBytes(file, Document.Data);
            Process.Start(new ProcessStartInfo(file) { Verb = "print", UseShellExecute = true });
        }
    }
}
