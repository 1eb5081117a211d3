// Stand-in for DevExpress.XtraReports.UI.XtraReport and its bands: a report holds bands of controls and
// a data source; CreateDocument() raises the events the templates hook (BeforePrint, the data-row change,
// PrintOnPage) while PageFiller puts the bands onto pages; ExportToPdf / ExportToDocx write those pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;

namespace DevExpress.XtraReports.UI
{
    /// <summary>
    /// Only hundredths of an inch is defined, and the page code always reads sizes in that unit;
    /// DevExpress also offers tenths of a millimetre and pixels.
    /// </summary>
    public enum ReportUnit { HundredthsOfAnInch }

    public enum PrintOnPages { AllPages, AllPagesExceptFirst }

    public enum GroupUnion { None, WithFirstDetail }

    public sealed class GroupField(string fieldName)
    {
        public string FieldName { get; } = fieldName;
    }

    public sealed class DataSourceRowEventArgs(int currentRow) : EventArgs
    {
        public int CurrentRow { get; } = currentRow;
    }

    /// <summary>Watermarks are kept, not drawn.</summary>
    public sealed class WatermarkCollection : Collection<Watermark>
    {
        public void AddRange(Watermark[] items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }

    public abstract class Band : XRControl
    {
        protected Band()
        {
            HeightF = 0F;
        }
    }

    /// <summary>
    /// This band is never placed on a page, and its height does not set Margins.Top; in DevExpress
    /// this band is the top margin, and its controls print there.
    /// </summary>
    public sealed class TopMarginBand : Band { }

    public sealed class BottomMarginBand : Band { }

    public sealed class DetailBand : Band { }

    public sealed class ReportHeaderBand : Band { }

    public sealed class PageHeaderBand : Band
    {
        public PrintOnPages PrintOn { get; set; }
    }

    public sealed class PageFooterBand : Band { }

    public sealed class GroupHeaderBand : Band
    {
        /// <summary>A higher level is an outer group.</summary>
        public int Level { get; set; }
        public Collection<GroupField> GroupFields { get; } = new();
        public GroupUnion GroupUnion { get; set; }
    }

    public class XtraReport : Band, ISupportInitialize
    {
        private DXPaperKind paperKind = DXPaperKind.Letter;
        private List<Page>? pages;

        public XtraReport()
        {
            Bands = new XRCollection<Band>(this);
        }

        public XRCollection<Band> Bands { get; }
        public WatermarkCollection Watermarks { get; } = new();
        public string Version { get; set; } = "";
        public object? DataSource { get; set; }
        public ReportUnit ReportUnit { get; set; }
        public ExportOptions ExportOptions { get; } = new();
        public DXMargins Margins { get; set; } = new(100, 100, 100, 100);
        public int PageWidth { get; set; } = 850;
        public int PageHeight { get; set; } = 1100;

        /// <summary>A known paper size sets the page size (in hundredths of an inch).</summary>
        public DXPaperKind PaperKind
        {
            get => paperKind;
            set
            {
                paperKind = value;
                (PageWidth, PageHeight) = value switch
                {
                    DXPaperKind.A4 => (827, 1169),
                    DXPaperKind.A3 => (1169, 1654),
                    DXPaperKind.Letter => (850, 1100),
                    _ => (PageWidth, PageHeight),
                };
            }
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }

        protected virtual void OnDataSourceRowChanged(DataSourceRowEventArgs e) { }

        internal void RowChanged(int row) => OnDataSourceRowChanged(new DataSourceRowEventArgs(row));

        /// <summary>Data rows of the data source; null when the report has none.</summary>
        internal IReadOnlyList<object?>? Rows()
        {
            // A source that is not IEnumerable, such as a DataTable, gives no rows here, so the
            // detail band prints once; DevExpress also reads IListSource sources.
            if (DataSource is not IEnumerable rows)
            {
                return null;
            }

            var list = new List<object?>();
            foreach (var row in rows)
            {
                list.Add(row);
            }

            return list;
        }

        public void CreateDocument()
        {
            RaiseBeforePrint();
            pages = new PageFiller(this).Fill();
        }

        public void ExportToPdf(Stream stream, PdfExportOptions options)
        {
            if (pages is null)
            {
                CreateDocument();
            }

            PdfWriter.Write(this, pages!, options.DocumentOptions, stream);
        }

        public void ExportToDocx(Stream stream, DocxExportOptions options)
        {
            if (pages is null)
            {
                CreateDocument();
            }

            DocxWriter.Write(pages!, options.DocumentOptions, stream);
        }
    }
}
