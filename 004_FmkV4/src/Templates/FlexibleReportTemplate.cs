/*
 * Builds a DevExpress report from a FlexiblePrintDocumentModel whose content blocks sit under up
 * to six nested levels of headers. The constructor sets up the page, the titles and six group
 * header bands. Each band gets a reusable table holding a text label and three small cells for
 * alert-flag dots. It then flattens the nested groups into one FlatList row per content block and
 * binds that array as the data source. As the report moves to each row, OnDataSourceRowChanged
 * rewrites the shared header tables and the Detail band for that row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraReports.UI;

using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Services.Printing;
using Seldavio.Toolbox.Collections;

using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Shape;

namespace Seldavio.Printing.DevExpressPdf.Templates;

public partial class FlexibleReportTemplate : XtraReport
{
    /// <summary>
    /// Flattened rows in data-source order. OnDataSourceRowChanged indexes this array with the row
    /// number DevExpress reports, so it must be the very array assigned to DataSource.
    /// </summary>
    private readonly FlatList[] source;
    /// <summary>
    /// Not readonly because SetupPage hands back the usable width through an out parameter, after a
    /// first estimate taken from the margins.
    /// </summary>
    private float printWidth;
    private readonly ImageLookup imageLookup;
    private readonly DevExpressTheme theme;
    private readonly FlexiblePrintDocumentModel model;
    /// <summary>
    /// Printable height in report units, converted from the page setup's millimeters; it caps the
    /// height of image containers.
    /// </summary>
    private readonly float printHeight;
    /// <summary>
    /// Fraction of printHeight an image container may take; with a print height of 1000 units,
    /// images get at most 550.
    /// </summary>
    private const float MAX_IMAGE_HIGHT_TO_PAPER_HIGHT = 0.55F;
    /// <summary>
    /// Parallel to headers: entry i is the table placed in band headers[i]. Its single row holds
    /// the header label in cell 0 and alert flag shapes in cells 1 to 3.
    /// </summary>
    private readonly XRTable[] headerLabels;
    /// <summary>
    /// Ordered from outermost (GroupHeader1, Level 5 in the designer) to innermost (GroupHeader6,
    /// Level 0), so index i matches GroupN with N = i + 1.
    /// </summary>
    private readonly GroupHeaderBand[] headers;

    public FlexibleReportTemplate()
    {
        InitializeComponent();
    }

    public FlexibleReportTemplate(FlexiblePrintDocumentModel model)
        : this()
    {
        this.model = model;
        printHeight = DevExpressReportUtils.MillimeterToReportUnits(model.Settings.PageSetup.GetPrintHeight());
        printWidth = PageWidth - Margins.Left - Margins.Right;
        theme = new DevExpressTheme(model?.Settings?.FontScale ?? 1);

        // Replaces the width computed just above with the one derived from the page setup, before
        // anything is sized by it.
        DevExpressReportUtils.SetupPage(this, model.Settings.PageSetup, theme, out printWidth);
        imageLookup = new ImageLookup(model.ImageData);
        DevExpressReportUtils.SetupTitles(this, printWidth, model, imageLookup, theme, model.Settings.ImageColorType);


        // Each band breaks on an index, not on header text, so two consecutive groups with the
        // same caption still start separate groups.
        GroupHeader1.GroupFields.Add(new GroupField("Group1Index"));
        GroupHeader2.GroupFields.Add(new GroupField("Group2Index"));
        GroupHeader3.GroupFields.Add(new GroupField("Group3Index"));
        GroupHeader4.GroupFields.Add(new GroupField("Group4Index"));
        GroupHeader5.GroupFields.Add(new GroupField("Group5Index"));
        GroupHeader6.GroupFields.Add(new GroupField("Group6Index"));



        headers =
        [
            GroupHeader1,
            GroupHeader2,
            GroupHeader3,
            GroupHeader4,
            GroupHeader5,
            GroupHeader6,
        ];

        headerLabels = new XRTable[headers.Length];

        // Builds one identical table per band; OnDataSourceRowChanged fills its content for each
        // row.
        foreach (var (i, item) in headers.WithIndex())
        {
            item.KeepTogether = true;
            // KeepTogether plus WithFirstDetail keeps a header on the same page as the first
            // content block under it.
            item.GroupUnion = GroupUnion.WithFirstDetail;

            XRTable labelHolder = new()
            {
                CanGrow = true,
                CanShrink = true,
                WidthF = printWidth,
                LeftF = 0,
                TopF = 0,
                TextAlignment = TextAlignment.MiddleCenter
            };

            // 75 units narrower than the table, leaving room for the three 25-unit flag cells.
            XRLabel label = new()
            {
                CanGrow = true,
                CanShrink = true,
                WidthF = printWidth - 75,
                LeftF = 0,
                TopF = 0,
            };

            XRTableRow row = new();

            XRTableCell cell0 = new()
            {
                WidthF = printWidth,
                Borders = BorderSide.None,
            };

            XRTableCell cell1 = new()
            {
                WidthF = 25.0F,
                Padding = PaddingInfo.Empty,
                TextAlignment = TextAlignment.MiddleCenter,
            };

            XRTableCell cell2 = new()
            {
                WidthF = 25.0F,
                Padding = PaddingInfo.Empty,
                TextAlignment = TextAlignment.MiddleCenter,
            };

            XRTableCell cell3 = new()
            {
                WidthF = 25.0F,
                Padding = PaddingInfo.Empty,
                TextAlignment = TextAlignment.MiddleCenter,
            };

            cell0.Controls.Add(label);
            
            row.Cells.Add(cell0);

            // Cells are added as cell3, cell2, cell1, so Cells[1] to Cells[3] are these
            // interchangeable flag slots; flags are filled from index 3 leftwards.
            row.Cells.Add(cell3);
            row.Cells.Add(cell2);
            row.Cells.Add(cell1);

            DevExpressReportUtils.AdjustWidthOnPrint(labelHolder, printWidth);
            labelHolder.Rows.Add(row);
            item.Controls.Add(labelHolder);

            headerLabels[i] = labelHolder;
            item.Controls.Add(labelHolder);

            // Initial style by nesting depth (1 to 6); each row restyles the label.
            DevExpressReportUtils.SetStyle(label, theme.GetHeaderStyle(i + 1));
        }

        Detail.KeepTogether = true;

        // Counters for group positions. Each one is bumped after finishing a group at its level
        // and never reset, so indices are unique across the whole document. Example: if the first
        // level-1 group has two level-2 groups (indices 0 and 1), the first level-2 group of the
        // next level-1 group gets 2. A group with no content still uses up its index but produces
        // no row.
        var i0 = 0;
        var i1 = 0;
        var i2 = 0;
        var i3 = 0;
        var i4 = 0;
        var i5 = 0;
        var records = new List<FlatList>();
        foreach (var group1 in model.GroupLevel1)
        {
            foreach (var group2 in group1.GroupLevel2)
            {
                foreach (var group3 in group2.GroupLevel3)
                {
                    foreach (var group4 in group3.GroupLevel4)
                    {
                        foreach (var group5 in group4.GroupLevel5)
                        {
                            foreach (var group6 in group5.GroupLevel6)
                            {
                                foreach (var o in group6.Content)
                                {
                                    // One row per content block, carrying all six enclosing
                                    // headers. Missing headers become PrintHeader.Empty, so the
                                    // row handler reads Text without a null check, and a blank
                                    // text hides that level.
                                    records.Add(new
                                    (
                                        Group1: group1.Header ?? PrintHeader.Empty,
                                        Group1Index: i0,
                                        Group2: group2.Header ?? PrintHeader.Empty,
                                        Group2Index: i1,
                                        Group3: group3.Header ?? PrintHeader.Empty,
                                        Group3Index: i2,
                                        Group4: group4.Header ?? PrintHeader.Empty,
                                        Group4Index: i3,
                                        Group5: group5.Header ?? PrintHeader.Empty,
                                        Group5Index: i4,
                                        Group6: group6.Header ?? PrintHeader.Empty,
                                        Group6Index: i5,
                                        Content: o
                                    ));
                                }
                                i5++;
                            }
                            i4++;
                        }
                        i3++;
                    }
                    i2++;
                }
                i1++;
            }
            i0++;
        }

        source = [.. records];
        DataSource = source;
    }


    /// <summary>
    /// Rewrites the shared header tables and the Detail band for the current row, then calls the
    /// base. The same controls serve every row, so anything set for one row must be reset or
    /// overwritten here, or it carries into the next. This covers visibility, height, style, flag
    /// shapes and detail controls.
    /// </summary>
    protected override void OnDataSourceRowChanged(DataSourceRowEventArgs e)
    {
        var currentRow = source[e.CurrentRow];
        var rowHeaders = new[]
        {
            currentRow.Group1,
            currentRow.Group2,
            currentRow.Group3,
            currentRow.Group4,
            currentRow.Group5,
            currentRow.Group6
        };

        for (int i = 0; i < rowHeaders.Length; i++)
        {
            // Blank or whitespace header: the level is hidden and the band collapsed to zero
            // height, so groups without a caption take no space.
            if (string.IsNullOrWhiteSpace(rowHeaders[i].Text))
            {
                headerLabels[i].Visible = false;
                headers[i].HeightF = 0;
                continue;
            }

            var label = headerLabels[i].Rows[0].Cells[0].Controls[0] as XRLabel;

            // Removes the flag shapes added for the previous row before new ones are placed.
            headerLabels[i].Rows[0].Cells[1].Controls.Clear();
            headerLabels[i].Rows[0].Cells[2].Controls.Clear();
            headerLabels[i].Rows[0].Cells[3].Controls.Clear();
            var headerLabel = headerLabels[i];

            headerLabels[i].Visible = true;
            label!.Visible = true;

            // Band height follows the table's height, restoring it after an earlier row may have
            // set it to 0.
            headers[i].HeightF = headerLabel.HeightF;
            label.Text = rowHeaders[i].Text;

            // A header can ask to be styled as another level; otherwise its depth (1 for the
            // outermost) picks the style.
            int headerLevel = rowHeaders[i].FormatAsHeaderLevel ?? (i + 1);
            DevExpressReportUtils.SetStyle(label, theme.GetHeaderStyle(headerLevel));
            DevExpressReportUtils.SetStyle(headerLabel, theme.GetHeaderStyle(headerLevel));

            label.TextAlignment = DevExpressReportUtils.ToTextAlignment(
                rowHeaders[i].HorizontalTextAlignmen,
                PrintTextVerticalAlignment.Top
            );

            // Collects every set flag other than None from the header's flag combination.
            var flags = EnumUtil.GetValues<PrintAlertFlag>()
                .Where(x => x != PrintAlertFlag.None && rowHeaders[i].AlertFlagEnum.HasFlag(x))
                .ToArray();

            if (flags.Length > 0)
            {
                foreach (var (j, c) in flags.WithIndex())
                {
                    // First flag goes to Cells[3] (rightmost), second to Cells[2], third to
                    // Cells[1].
                    var cell = headerLabels[i].Rows[0].Cells[3 - j];

                    // Only Red, Yellow and Green draw a dot; any other set flag leaves its cell
                    // empty but still takes the slot.
                    switch (c)
                    {
                        case PrintAlertFlag.Red:
                            var shapeRed = GenerateAlertFlagShape(Color.Red, cell, headerLevel);
                            cell.Controls.Add(shapeRed);
                            break;
                        case PrintAlertFlag.Yellow:
                            var shapeYellow = GenerateAlertFlagShape(Color.Yellow, cell, headerLevel);
                            cell.Controls.Add(shapeYellow);
                            break;
                        case PrintAlertFlag.Green:
                            var shapeGreen = GenerateAlertFlagShape(Color.Green, cell, headerLevel);
                            cell.Controls.Add(shapeGreen);
                            break;
                    }
                }
            }


        }


        // Detail holds only the control for this row's block. Clearing it drops the previous row's
        // control, and zero height lets the new control set the size.
        Detail.Controls.Clear();
        Detail.HeightF = 0;
        switch (currentRow.Content.ContentType)
        {
            case PrintContentType.Paragraph:
                Detail.Controls.Add(DevExpressReportUtils.GetLabelControl(currentRow.Content.Paragraph!, printWidth, theme));
                break;
            case PrintContentType.Table:
                Detail.Controls.Add(DevExpressReportUtils.GetTableControl(currentRow.Content.Table!, printWidth, theme, imageLookup, model.Settings.PrintImages, model.Settings.ImageColorType, model.Settings.ImageSize));
                break;
            case PrintContentType.ImageContainer:
                // With PrintImages off, the Detail band stays empty and zero-height for image
                // blocks.
                if (model.Settings.PrintImages)
                {
                    // Images fit within the print width and at most MAX_IMAGE_HIGHT_TO_PAPER_HIGHT
                    // of the print height.
                    Detail.Controls.Add(DevExpressReportUtils.GetImageContainerControl(currentRow.Content.Images!, printWidth, printHeight * MAX_IMAGE_HIGHT_TO_PAPER_HIGHT, imageLookup, model.Settings.ImageColorType, model.Settings.ImageSize));
                }
                break;
            case PrintContentType.PageBreak:
                Detail.Controls.Add(new XRPageBreak());
                break;
            case PrintContentType.EmptySpace:
                // A fixed-height empty label that neither grows nor shrinks, reserving the
                // requested millimeters; PrintEmptySpace.Default applies when none is given.
                var dr = new XRLabel()
                {
                    HeightF = DevExpressReportUtils.MillimeterToReportUnits((currentRow.Content.EmptySpace ?? PrintEmptySpace.Default).HeightMillimeters),
                    CanShrink = false,
                    CanGrow = false
                };
                Detail.Controls.Add(dr);
                break;
        }

        base.OnDataSourceRowChanged(e);
    }


    /// <summary>
    /// Builds a 15 by 15 filled ellipse centered horizontally in the flag cell and pushed down by
    /// 20 / headerLevel, using integer division.
    /// </summary>
    private static XRShape GenerateAlertFlagShape(Color color, XRTableCell cell, int headerLevel)
    {
        XRShape shape = new()
        {
            Shape = new ShapeEllipse(),
            Angle = 90,
            HeightF = 15,
            WidthF = 15,
            ForeColor = color,
            FillColor = color,
            Stretch = false,
            Padding = PaddingInfo.Empty
        };

        float x = (cell.WidthF - shape.WidthF) / 2;
        float y = (cell.HeightF - shape.HeightF) / 2;

        // Example: cell width 25 gives x = 5. Level 1 adds 20, level 2 adds 10, level 3 adds 6 and
        // level 6 adds 3.
        shape.LocationF = new PointF(x, y + (20 / headerLevel));
        shape.BringToFront();
        return shape;
    }



    /// <summary>
    /// One flattened data row: the six enclosing headers with their group indices, plus the content
    /// block itself. The index fields are the GroupField names the header bands group on.
    /// </summary>
    private sealed record FlatList(
        PrintHeader Group1,
        int Group1Index,
        PrintHeader Group2,
        int Group2Index,
        PrintHeader Group3,
        int Group3Index,
        PrintHeader Group4,
        int Group4Index,
        PrintHeader Group5,
        int Group5Index,
        PrintHeader Group6,
        int Group6Index,
        PrintBlockContent Content
    );
}
