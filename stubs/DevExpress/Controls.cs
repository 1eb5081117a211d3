// Stand-in for the report controls of DevExpress.XtraReports.UI (XRControl, XRLabel, XRTable and its
// rows and cells, XRPanel, XRPictureBox, XRShape, XRPageBreak, XRWatermark): plain objects with the
// members SELDAVIO calls. Style properties not set on a control are taken from its parent, as in XtraReports.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Shape;

namespace DevExpress.XtraReports.UI
{
    public sealed class PrintOnPageEventArgs(int pageIndex, int pageCount) : EventArgs
    {
        public int PageIndex { get; } = pageIndex;
        public int PageCount { get; } = pageCount;
    }

    public class XRCollection<T>(XRControl owner) : Collection<T> where T : XRControl
    {
        public void AddRange(T[] items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>A control stands once in the tree: adding it again changes nothing.</summary>
        protected override void InsertItem(int index, T item)
        {
            if (Contains(item))
            {
                return;
            }

            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public sealed class XRControlCollection(XRControl owner) : XRCollection<XRControl>(owner);

    public class XRControl : Component
    {
        private static readonly DXFont DefaultFont = new("Arial", 9.75F);
        private DXFont? font;
        private Color? foreColor, backColor, borderColor;
        private PaddingInfo? padding;
        private BorderSide? borders;
        private float? borderWidth;
        private TextAlignment? textAlignment;

        public XRControl()
        {
            Controls = new XRControlCollection(this);
        }

        public XRControl? Parent { get; internal set; }
        public XRControlCollection Controls { get; }
        public string Name { get; set; } = "";
        public virtual string Text { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool KeepTogether { get; set; }

        public float LeftF { get; set; }
        public float TopF { get; set; }
        public float WidthF { get; set; } = 100F;
        public float HeightF { get; set; } = 23F;

        public PointF LocationF
        {
            get => new(LeftF, TopF);
            set { LeftF = value.X; TopF = value.Y; }
        }

        public PointFloat LocationFloat
        {
            get => new(LeftF, TopF);
            set { LeftF = value.X; TopF = value.Y; }
        }

        public SizeF SizeF
        {
            get => new(WidthF, HeightF);
            set { WidthF = value.Width; HeightF = value.Height; }
        }

        public DXFont Font { get => font ?? Parent?.Font ?? DefaultFont; set => font = value; }
        public Color ForeColor { get => foreColor ?? Parent?.ForeColor ?? Color.Black; set => foreColor = value; }
        public Color BackColor { get => backColor ?? Parent?.BackColor ?? Color.Transparent; set => backColor = value; }
        public Color BorderColor { get => borderColor ?? Parent?.BorderColor ?? Color.Black; set => borderColor = value; }
        public float BorderWidth { get => borderWidth ?? Parent?.BorderWidth ?? 1F; set => borderWidth = value; }
        public BorderSide Borders { get => borders ?? Parent?.Borders ?? BorderSide.None; set => borders = value; }
        public PaddingInfo Padding { get => padding ?? Parent?.Padding ?? PaddingInfo.Empty; set => padding = value; }
        public TextAlignment TextAlignment { get => textAlignment ?? Parent?.TextAlignment ?? TextAlignment.TopLeft; set => textAlignment = value; }

        public event EventHandler<CancelEventArgs>? BeforePrint;
        public event EventHandler<PrintOnPageEventArgs>? PrintOnPage;

        /// <summary>Draws the control last among its siblings.</summary>
        public void BringToFront()
        {
            if (Parent is { } parent && parent.Controls.Remove(this))
            {
                parent.Controls.Add(this);
            }
        }

        /// <summary>Raises BeforePrint; false when a handler cancels the printing.</summary>
        internal bool RaiseBeforePrint()
        {
            var e = new CancelEventArgs();
            BeforePrint?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void RaisePrintOnPage(PrintOnPageEventArgs e)
        {
            PrintOnPage?.Invoke(this, e);
            foreach (var child in Children)
            {
                child.RaisePrintOnPage(e);
            }
        }

        /// <summary>What the control holds: its controls, a table's rows, a row's cells.</summary>
        internal virtual IEnumerable<XRControl> Children => Controls;
    }

    public class XRLabel : XRControl
    {
        public bool Multiline { get; set; }
    }

    public sealed class XRTableCell : XRLabel
    {
        public XRTableCell()
        {
            HeightF = 0F;
        }

        public int RowSpan { get; set; } = 1;
    }

    public sealed class XRTableRow : XRControl
    {
        public XRTableRow()
        {
            HeightF = 0F;
            Cells = new XRCollection<XRTableCell>(this);
        }

        public XRCollection<XRTableCell> Cells { get; }

        internal override IEnumerable<XRControl> Children => Cells;
    }

    public sealed class XRTable : XRControl
    {
        public XRTable()
        {
            HeightF = 0F;
            Rows = new XRCollection<XRTableRow>(this);
        }

        public XRCollection<XRTableRow> Rows { get; }

        internal override IEnumerable<XRControl> Children => Rows;

        /// <summary>
        /// Empty in this stub. In XtraReports, BeginInit and EndInit bracket the setup of a table
        /// so that its layout is adjusted once, at EndInit.
        /// </summary>
        public void BeginInit() { }

        public void EndInit() { }
    }

    public sealed class XRPanel : XRControl { }

    public sealed class XRPictureBox : XRControl
    {
        public ImageSizeMode Sizing { get; set; }
        public ImageSource? ImageSource { get; set; }
    }

    public sealed class XRShape : XRControl
    {
        public ShapeBase Shape { get; set; } = new ShapeEllipse();
        public int Angle { get; set; }
        public Color FillColor { get; set; } = Color.Transparent;
        public bool Stretch { get; set; }
    }

    public sealed class XRPageBreak : XRControl
    {
        public XRPageBreak()
        {
            HeightF = 0F;
        }
    }

    public sealed class XRWatermark : Watermark { }
}
