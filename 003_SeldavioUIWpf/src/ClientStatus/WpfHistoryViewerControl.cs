/*
 * Shows a document's recent change history as a scrollable list of cards, newest first, with each
 * card showing the user, a timestamp and a summary of the changes. A dispatcher timer fetches the
 * last 255 transactions off the UI thread, and SetBlocks reconciles the cards with the result by
 * transaction index. The header button, after a yes/cancel question, saves a copy of the document
 * under a new name in the same folder and swaps the editor content for that copy. Dispose only
 * sets a flag, which the timer tick and the fetch callbacks check before doing any work.
 */
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Data.Meta;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Timer = System.Windows.Threading.DispatcherTimer;

namespace Seldavio.UI.Wpf.ClientStatus;

public sealed class WpfHistoryViewerControl : DockPanel, IDisposable
{
    /// <summary>
    /// A rounded white card for one transaction. Column 0 stacks the user above the timestamp, and
    /// column 1 lists the change lines. Index identifies the transaction and is the key SetBlocks
    /// matches on.
    /// </summary>
    private class Block : Border
    {
        private static readonly BitmapSource saveIcon =
            IconResources.GetIcon(IconEnum.Download).GetBitmap(22);

        private readonly Grid grid;

        public int Index { get; }

        public Block(
            string date,
            string changedBy,
            IReadOnlyList<string> delta,
            int index,
            Action<int> export,
            string buttonToolTip
        )
        {
            Index = index;
            Background = Brushes.White;
            grid = new Grid();
            Child = grid;

            var textBrushDark = new SolidColorBrush(
                Color.FromArgb(0xff, 0x20, 0x20, 0x20)
                );
            var textBrushLight = new SolidColorBrush(
                Color.FromArgb(0xff, 0x50, 0x50, 0x50)
                );
            this.Margin = new Thickness(10, 5, 10, 5);
            this.CornerRadius = new CornerRadius(4);

            // Column widths: the name and date column takes 100 to 150 px, the change column at
            // least 200 px, and the third column 30 to 40 px.
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { MaxWidth = 150, MinWidth = 100 }
                );
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { MaxWidth = 10000, MinWidth = 200 }
                );
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { MaxWidth = 40, MinWidth = 30 }
                );

            grid.RowDefinitions.Add(
                new RowDefinition()
                );

            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
                Margin = new Thickness(10, 6, 10, 6)
            };
            stackPanel.Children.Add(
                new TextBlock
                {
                    Text = changedBy,
                    FontFamily = WpfStylist.VisualTheme.DefaultFontFamily,
                    FontSize = 14,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = textBrushDark
                }
                );
            stackPanel.Children.Add(
                new TextBlock
                {
                    Text = date,
                    FontFamily = WpfStylist.VisualTheme.DefaultFontFamily,
                    FontSize = 10,
                    Foreground = textBrushLight
                }
                );
            grid.Children.Add(stackPanel);
            Grid.SetRow(stackPanel, 0);
            Grid.SetColumn(stackPanel, 0);

            // Each entry of delta becomes one line of the text, because the entries are joined
            // with newlines.
            var tb = new TextBlock
            {
                Text = string.Join(Environment.NewLine, delta),
                Margin = new Thickness(10, 6, 10, 6),
                FontFamily = WpfStylist.VisualTheme.DefaultFontFamily,
                FontSize = 14,
                Foreground = textBrushDark,
            };

            grid.Children.Add(tb);
            Grid.SetRow(tb, 0);
            Grid.SetColumn(tb, 1);
        }
    }

    private static readonly ILogger logger =
        Logger.GetLogger<FormVeryTemporaryHistoryViewer>();

    private readonly Grid headerRow;
    private readonly ScrollViewer scrollViewer;
    private readonly StackPanel contentPanel;
    private readonly IDataMetaResolverManager dataMetaResolverManager;
    private readonly IUITranslator translator;
    private readonly IDocumentViewerCallback callback;
    private readonly IDocumentService documentService;
    private readonly IEditorContent editorContent;
    private readonly IDocumentHistory documentHistory;
    private readonly Timer fetchTimer;
    private readonly string buttonToolTip;
    /// <summary>
    /// Set by Dispose. It is checked by the timer tick and at both stages of the fetch callback,
    /// because work already queued can finish after disposal.
    /// </summary>
    private bool isDisposed;

    public WpfHistoryViewerControl(
        IEditorContent editorContent,
        IDataMetaResolverManager dataMetaResolverManager,
        IUITranslator translator,
        IDocumentViewerCallback callback,
        IDocumentService documentService
        )
    {
        this.documentHistory = editorContent.DocumentHistory;
        this.dataMetaResolverManager = dataMetaResolverManager;
        this.translator = translator;
        this.callback = callback;
        this.documentService = documentService;
        this.editorContent = editorContent;

        buttonToolTip = translator.Translate("Exportera en kopia av dokumentet med alla ändringar till och med denna¤");

        headerRow = new Grid
        {
            Background = new SolidColorBrush(
                Color.FromArgb(0xff, 110, 110, 110)
                )
        };
        headerRow.ColumnDefinitions.Add(
            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            );
        headerRow.ColumnDefinitions.Add(
            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
            );
        headerRow.AddElement(
            new TextBlock
            {
                Text = translator.Translate("Senaste ändringarna i detta dokument¤"),
                Margin = new Thickness(15, 4, 15, 6),
                FontFamily = WpfStylist.VisualTheme.DefaultFontFamily,
                FontSize = 14,
                Foreground = new SolidColorBrush(
                    Color.FromArgb(0xff, 0xe1, 0xe1, 0xe1)
                    ),
                FontWeight = FontWeights.Bold
            },
            0, 0
            );

        var btn = new CeButton(
            "Rensa historik¤".ToTranslatable(),
            translator,
            (b,e) =>
            {

                if (QuestionResolvers.CeMessageBox.ShowYesCancel(
                    "För att rensa historiken behöver en ny kopia av detta dokument att skapas. Det nya dokumentet kommer att vara en ögonblicksbild av det nuvarande dokumentet och historik kommer inte att följa med.\n\nDet nya dokumentet kommer att öppnas efter genomförd operation och detta nuvarande dokument kommer inte att påverkas av denna operation.\n\nVill du fortsätta?¤".ToTranslatable(),
                    "Ja¤".ToTranslatable(),
                    translator,
                    IconEnum.Question
                    ) == CeMessageBox.MessageBoxResult.Yes)
                {

                    // The candidate name is the file name without its extension plus " -
                    // nohistory". For example, "report.seldavio" gives "report - nohistory".
                    var fi = new FileInfo(editorContent.Handle.FileHandle.FullFileName);
                    var ext = fi.Extension;
                    var name = fi.Name.Substring(0, fi.Name.Length - fi.Extension.Length);
                    var n0 = string.Join(" - ", name, "nohistory");
                    string resultAsName = n0;

                    if (Directory.Exists(fi.DirectoryName))
                    {
                        // While a file with the candidate name already exists, either bare or with
                        // the extension, numbered variants starting at (2) are tried, such as
                        // "report - nohistory (2)" and then "(3)".
                        var q = 2;
                        while (q < 256 &&
                            File.Exists(Path.Combine(fi.DirectoryName!, resultAsName!))
                            || File.Exists(Path.Combine(fi.DirectoryName!, resultAsName! + ext)))
                        {
                            resultAsName = $"{n0} ({q++})";
                        }
                        var queryService = SeldavioServices.Get<IQueryService>();

                        // The chosen full path, including the original extension, is passed as the
                        // answer named "saveAsFileName".
                        var newResult = documentService.SaveAs(
                            editorContent,
                            new AnswerCollection(
                                new Answer[]
                                {
                                    new Answer("saveAsFileName",
                                    Path.Combine(fi.DirectoryName!, resultAsName! + ext),
                                    false)
                                },
                                true
                                ),
                            true
                            );
                        // Only a successful save replaces the editor's content with the new
                        // document. The current document file is left as it was.
                        if (newResult)
                        {
                            SeldavioServices.Get<IEditorWindowService>()
                                .ReplaceContent(editorContent, newResult.Value, true);
                        }
                    }
                }
            },
            false
            );
        headerRow.AddElement(
            btn,
        1, 0
            );

        scrollViewer = new ScrollViewer();
        scrollViewer.PanningMode = PanningMode.VerticalOnly;
        scrollViewer.VerticalAlignment = VerticalAlignment.Stretch;
        scrollViewer.HorizontalAlignment = HorizontalAlignment.Stretch;
        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

        contentPanel = new StackPanel();
        contentPanel.Orientation = Orientation.Vertical;

        scrollViewer.Content = contentPanel;

        this.Children.Add(headerRow);
        this.Children.Add(scrollViewer);
        SetDock(headerRow, Dock.Top);

        // The timer starts stopped and is started only by FetchLatest, after each result has been
        // applied.
        fetchTimer = new Timer
        {
            Interval = TimeSpan.FromSeconds(1.3)
        };
        fetchTimer.Tick += (s, e) =>
        {
            if (isDisposed)
            {
                fetchTimer.Stop();
                return;
            }
            // A tick fetches only while the view is scrolled to the very top. Otherwise it does
            // nothing, and the timer tries again on the next 1.3 second interval.
            if (scrollViewer.VerticalOffset == 0)
            {
                FetchLatest();
            }
        };

        this.contentPanel.Background = System.Windows.Media.Brushes.LightGray;

        // Initial load. This is also what first starts the timer, once the first result arrives.
        FetchLatest();
    }

    public void Dispose()
    {
        isDisposed = true;
    }

#pragma warning disable VSTHRD103 // Call async methods when in an async method
    /// <summary>
    /// Stops the timer, then reads the last 255 transactions on a background thread. On the
    /// dispatcher it applies them and restarts the timer, so ticks cannot overlap a fetch still in
    /// progress. If the control is disposed first, or the dispatcher work throws, the timer is not
    /// restarted; exceptions are only logged at debug level.
    /// </summary>
    private void FetchLatest()
    {
        fetchTimer.Stop();
        Async.Do(
            () => documentHistory.GetLast(255),
            arr =>
            {
                if (!isDisposed)
                {
                    try
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            // Checked again on the UI thread, because Dispose may run between the
                            // first check and the invoked work.
                            if (!isDisposed)
                            {
                                SetBlocks(arr);
                                fetchTimer.Start();
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        logger.Debug(ex.Message);
                    }
                }
            },
            default,
            ThreadPriority.Normal
            );
    }
#pragma warning restore VSTHRD103 // Call async methods when in an async method

    /// <summary>
    /// Reconciles the cards with the given transactions by Index. Cards whose index is absent are
    /// removed, existing cards are kept unchanged, and only new indexes get a card. An empty list
    /// removes every card.
    /// </summary>
    public void SetBlocks(IReadOnlyList<IDataTransaction> transactions)
    {
        var currentBlocks = new Dictionary<int, Block>();
        var ids = transactions
            .Select(x => x.Index)
            .ToHashSet();
        foreach (var block in contentPanel.Children.OfType<Block>().ToArray())
        {
            if (ids.Contains(block.Index))
            {
                currentBlocks[block.Index] = block;
            }
            else
            {
                contentPanel.Children.Remove(block);
            }
        }

        var hasAddedNewChild = false;
        foreach (var item in transactions)
        {
            if (!currentBlocks.ContainsKey(item.Index))
            {
                hasAddedNewChild = true;
                // Each change is resolved to translated text with newlines flattened to spaces,
                // and duplicate lines are then dropped.
                var list = item.Changes
                    .Select(x => dataMetaResolverManager.ResolveDelta(x.Id, x.Previous, x.Next))
                    .Select(x => x.Transition.Translate(translator).Replace(Environment.NewLine, " "))
                    .Distinct()
                    .EnsureList();
                // The list is capped at 12 lines plus a summary line. For example, 15 distinct
                // lines show the first 12 followed by "(plus 3 changes)".
                if (list.Count > 12)
                {
                    list = list.Take(12).Append($"(plus {list.Count - 12} changes)").EnsureList();
                }
                // The timestamp is the culture's short date followed by the time on a 24-hour
                // clock, as HH:mm:ss.
                var block = new Block(
                    $"{item.DateAndTime.ToShortDateString()} {item.DateAndTime.ToString("HH:mm:ss")}",
                    item.User,
                    list,
                    item.Index,
                    i => ExportFile(i),
                    buttonToolTip
                    );
                // Double-clicking a card passes its transaction to the callback's Inspect.
                block.MouseLeftButtonDown += (sender, e) =>
                {
                    if (e.ClickCount == 2)
                    {
                        callback.Inspect(item);
                    }
                };
                currentBlocks[item.Index] = block;
                contentPanel.Children.Add(block);
            }
        }
        // Children are re-sorted only when a card was added; removals alone keep the existing
        // order.
        if (hasAddedNewChild)
        {
            // After sorting, the highest index is first and gets ZIndex 0, and each later card
            // gets the next higher ZIndex.
            var content = 0;
            var sorted = contentPanel.Children
                .OfType<Block>()
                .OrderByDescending(x => x.Index)
                .ToArray();
            contentPanel.Children.Clear();
            foreach (var item in sorted)
            {
                contentPanel.Children.Add(item);
                Panel.SetZIndex(item, content++);
            }
        }
    }

    /// <summary>
    /// Asks for a target file in a Windows Forms save dialog and writes the history's exported
    /// state as of the given transaction index. Cancelling the dialog writes nothing.
    /// </summary>
    private void ExportFile(int index)
    {
        using (var sfd = new System.Windows.Forms.SaveFileDialog())
        {
            sfd.Filter = "seldavio files|*.seldavio|All files|*.*";
            sfd.DefaultExt = ".seldavio";
            sfd.CheckPathExists = true;
            sfd.OverwritePrompt = true;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                File.WriteAllBytes(
                    sfd.FileName!,
                    documentHistory.ExportPointInTimeState(index)
                    );
            }
        }
    }
}
