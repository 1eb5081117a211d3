/*
 * Shows the start page's list of recently opened documents as a fixed header row above a scrolling
 * vertical list holding one RecentDocumentBlock per document. The nested StartListContainer
 * fetches the recent handles from the document service off the UI thread and indexes them in
 * reversed order. It then loads preview details for each document and, on the dispatcher, calls
 * RowsUpdated after the list and after each details result. RowsUpdated keeps one block per
 * handle, refreshes each block's text and state, and rebuilds the panel only when membership or
 * order changed. Row objects route each block's menu, migrate and remove actions back to this
 * control by handle.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.UserFunctions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.StartPage
{
    public sealed class RecentProjectsOnStartPage : PageElementContentControlBase
    {
        /// <summary>
        /// Pairs a block with the row index it was last placed at, so RowsUpdated can detect
        /// reordering by comparing it with the row's current index.
        /// </summary>
        private sealed record BlockContainer(RecentDocumentBlock Block)
        {
            public int Index { get; set; }
        }

        private static readonly ILogger logger = Logger.GetLogger<RecentProjectsOnStartPage>();
        private readonly IDocumentService documentService;
        private readonly IUITranslator uITranslator;
        private readonly IEditorWindowService editorWindowService;
        private readonly IWpfMenuManager menuManager;
        private readonly IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory;
        private readonly StackPanel stackPanel;
        private readonly Grid grid;
        /// <summary>
        /// Shared with StartListContainer so that block lookup and row lookup treat two handles as
        /// the same document in the same way.
        /// </summary>
        private readonly IEqualityComparer<DocumentHandle> comparer;
        private readonly StartListContainer startListContainer;
        /// <summary>
        /// Blocks survive between refreshes and are updated in place; an entry is dropped only when
        /// its handle no longer appears among the container's rows.
        /// </summary>
        private readonly Dictionary<DocumentHandle, BlockContainer> blocksByHandle;
        private readonly CeTextBlock header;
        private const int REFRESH_DELAY = 300;
        /// <summary>
        /// Counter for RefreshList: only a call that raises it from zero to one schedules a delayed
        /// update.
        /// </summary>
        private int refreshStack;

        public RecentProjectsOnStartPage(
            IDocumentService documentService,
            IDispatcher dispatcher,
            IWorkManager workManager,
            IUITranslator uITranslator,
            IEditorWindowService editorWindowService,
            IWpfMenuManager menuManager,
            IWpfMenuToControlBinderFactory wpfMenuToControlBinderFactory)
        {
            Focusable = false;
            comparer = DocumentHandleComparer.Instance;
            blocksByHandle = new(comparer);
            grid = new()
            {
                Focusable = false
            };
            header = new(CeVisualElement.StartPageSubHeader, "Nyligen öppnade dokument¤".ToTranslatable().Translate(uITranslator));
            // Row 0 holds the header at a fixed height of 40; row 1 holds the scrolling list, at
            // least 100 high.
            grid.RowDefinitions.Add(new() { MinHeight = 40, MaxHeight = 40 });
            grid.RowDefinitions.Add(new() { MinHeight = 100, MaxHeight = 10000000 });
            var scroll = grid.AddElement(
                new ScrollViewer()
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Focusable = false
                },
                row: 1, column: 0, rowSpan: 1, columnSpan: 1);
            stackPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                VerticalAlignment = VerticalAlignment.Top,
                Focusable = false
            };
            scroll.Content = stackPanel;
            grid.AddElement(header, row: 0, column: 0, rowSpan: 1, columnSpan: 1);
            // The container's constructor registers for recent-file change callbacks and starts a
            // first Update; adding it to the work manager lets Execute run Update as well.
            startListContainer = new(documentService, dispatcher, this, comparer);
            workManager.Add(startListContainer);
            Content = grid;
            this.documentService = documentService;
            this.uITranslator = uITranslator;
            this.editorWindowService = editorWindowService;
            this.menuManager = menuManager;
            this.wpfMenuToControlBinderFactory = wpfMenuToControlBinderFactory;
        }

        public void UpdateLanguage()
        {
            header.Text = "Nyligen öppnade dokument¤".ToTranslatable().Translate(uITranslator);
            // Emptying the dictionary makes RowsUpdated recreate every block with freshly
            // translated text, and each recreation sets indexChanged so the panel is refilled.
            blocksByHandle.Clear();
            RowsUpdated();
        }

        /// <summary>
        /// Reconciles the blocks with startListContainer.Rows; called on the dispatcher after each
        /// list load and after each preview-details result.
        /// </summary>
        private void RowsUpdated()
        {
            // Handles seen in this pass; any block whose handle is missing here is removed
            // afterwards.
            HashSet<DocumentHandle> knownToExist = new(comparer);
            var indexChanged = false;
            foreach (var row in startListContainer.Rows)
            {
                knownToExist.Add(row.Handle);
                // The factory runs only for a handle without a block, and marking indexChanged
                // there makes a new block land in the panel.
                var box = blocksByHandle.GetOrAdd(
                    row.Handle,
                    () =>
                    {
                        var block = new RecentDocumentBlock(uITranslator, row);
                        // The handler captures this row, so clicking the block focuses or opens
                        // exactly that one document.
                        block.Click += (s, e) =>
                            editorWindowService.FocusOrOpen(
                                row.Handle.ToSingleElementArray());
                        indexChanged = true;
                        return new(block)
                        {
                            Index = row.Index
                        };
                    });
                List<string> tooltipRows = new();
                string percentDone = string.Empty;
                string contentType = string.Empty;
                // Until preview details arrive, Details is null and the block keeps empty tooltip,
                // percent and type values along with whatever Enabled state it already had.
                if (row.Details is not null)
                {
                    tooltipRows.Add(row.Details.Url);
                    if (row.Details.IsAvailable)
                    {
                        box.Block.Enabled = true;
                        if (row.Details.PercentDone.HasValue)
                        {
                            // For example 42.6 becomes "43 %"; Math.Round's default rounds halves
                            // to even, so 42.5 gives "42 %".
                            percentDone = Math.Round(row.Details.PercentDone.Value)
                                + " %";
                        }
                        contentType = row.Details.ContentSchemaType.Translate(uITranslator);
                        if (row.Details.LastEdit.HasValue)
                        {
                            var dt = row.Details.LastEdit.Value;
                            var due = dt.ToShortDateString() + " "  + dt.ToShortTimeString();
                            if (!string.IsNullOrWhiteSpace(row.Details.LastEditBy))
                            {
                                tooltipRows.Add("Senast ändrad av [ARG0] vid [ARG1]¤".ToTranslatable(row.Details.LastEditBy, due) .Translate(uITranslator));
                            }
                            else
                            {
                                tooltipRows.Add("Senast ändrad [ARG0]¤".ToTranslatable(due) .Translate(uITranslator));
                            }
                        }
                    }
                    else
                    {
                        // An unavailable document is disabled, and its tooltip shows the URL and
                        // the translated unavailable message instead of edit information.
                        box.Block.Enabled = false;
                        tooltipRows.Add(row.Details.UnavailableMessage.Translate(uITranslator));
                    }
                }
                // Blank entries are filtered before joining, so a null or whitespace URL or
                // message leaves no empty line in the tooltip.
                box.Block.Text = string.Join(
                    Environment.NewLine,
                    tooltipRows.Where(x => !string.IsNullOrWhiteSpace(x)));
                box.Block.Caption = row.Handle.FriendlyName;
                box.Block.PercentDone = percentDone;
                box.Block.Standard = contentType;
                // Details being null makes the comparison null against a string, so Convertable is
                // false until details are loaded.
                box.Block.Convertable = row.Details?.SchemaId.ProviderId == "md2006";
                // A reused block whose row moved, for example from index 2 to 0 after another
                // document was opened, forces a reorder of the panel.
                if (box.Index != row.Index)
                {
                    indexChanged = true;
                    box.Index = row.Index;
                }
            }
            // ToArray copies the matches first, because removing from the dictionary while
            // enumerating it would throw.
            foreach (var entry in blocksByHandle.Where(x => !knownToExist.Contains(x.Key)).ToArray())
            {
                indexChanged = true;
                blocksByHandle.Remove(entry.Key);
            }
            if (indexChanged)
            {
                // The panel is cleared and refilled in ascending Index order, so index 0 is shown
                // at the top.
                stackPanel.Children.Clear();
                foreach (var row in blocksByHandle.OrderBy(x => x.Value.Index))
                {
                    stackPanel.Children.Add(row.Value.Block);
                }
            }
        }

        public override void OnShow()
        {
            // Showing the page starts an immediate Update.
            startListContainer?.Update();
            base.OnShow();
        }

        protected override void OnDispose()
        {
            startListContainer?.Dispose();
            base.OnDispose();
        }

        /// <summary>
        /// Coalesces refresh requests. The first call schedules one Update after REFRESH_DELAY, and
        /// calls made while the counter is above zero schedule nothing. Exceptions from Update are
        /// logged rather than thrown on the background callback.
        /// </summary>
        internal void RefreshList()
        {
            if (Interlocked.Increment(ref refreshStack) == 1)
            {
                Async.DoWithDelay(
                    REFRESH_DELAY,
                    () =>
                    {
                        try
                        {
                            startListContainer?.Update();
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                        }
                        finally
                        {
                            Interlocked.Decrement(ref refreshStack);
                        }
                    },
                    ThreadPriority.Normal);
            }
        }

        /// <summary>
        /// Keeps the ordered list of recent documents and their preview details for the parent.
        /// Updates come from the parent, from the work manager through Execute, and from the
        /// service's recent-files callback.
        /// </summary>
        private sealed class StartListContainer : IDisposable, IWork, IRecentFilesChangedCallback
        {
            private static readonly TimeSpan UPDATE_LIST_INTERVAL = TimeSpan.FromSeconds(8);
            private readonly IDocumentService documentService;
            private readonly IDispatcher dispatcher;
            private readonly RecentProjectsOnStartPage parent;
            /// <summary>
            /// Replaced only inside the dispatcher callback of Update; Rows exposes this same list
            /// to RowsUpdated.
            /// </summary>
            private readonly List<Row> rows = new();
            private readonly object lockObject = new();
            private readonly IEqualityComparer<DocumentHandle> comparer;
            /// <summary>
            /// Counts the running list load plus each pending preview-details load; Update does
            /// nothing while it is above zero.
            /// </summary>
            private int inUpdateStack;
            public bool suspendUpdate;
            private bool isDisposed;

            public StartListContainer(
                IDocumentService documentService,
                IDispatcher dispatcher,
                RecentProjectsOnStartPage parent,
                IEqualityComparer<DocumentHandle> comparer)
            {
                this.documentService = documentService;
                this.dispatcher = dispatcher;
                this.parent = parent;
                this.comparer = comparer;
                documentService.AddRecentFilesChangeCallback(this);
                Update();
            }

            public void Update()
            {
                // Skipping while an update or any preview load is in flight keeps overlapping
                // refreshes from starting from the polling, the callback and the parent.
                if (suspendUpdate || inUpdateStack > 0 || IsDisposed)
                {
                    return;
                }
                Interlocked.Increment(ref inUpdateStack);
                // The snapshot lets existing Row objects, and the Details already loaded on them,
                // be reused for handles that are still recent.
                Dictionary<DocumentHandle, Row> knownRowsByHandle = new(comparer);
                lock (lockObject)
                {
                    foreach (var row in rows)
                    {
                        knownRowsByHandle[row.Handle] = row;
                    }
                }
                // The recent handles are fetched off the UI thread; rows are built and RowsUpdated
                // is run through dispatcher.Invoke.
                Async.Do(
                    () => documentService.GetRecent(),
                    recent => dispatcher.Invoke(() =>
                    {
                        try
                        {
                            var index = 0;
                            List<Row> newRows = new();
                            // Handles are indexed in reverse of the service's order: recent A, B,
                            // C become C=0, B=1, A=2, so C is shown first.
                            foreach (var item in recent.Reverse())
                            {
                                if (!knownRowsByHandle.TryGetValue(item, out var result))
                                {
                                    result = new Row(parent, item)
                                    {
                                        Index = index
                                    };
                                }
                                result.Index = index;
                                newRows.Add(result);
                                index++;
                                // Each row's details load separately. The counter is raised when a
                                // load starts and lowered on success or failure. Every arriving
                                // result triggers another RowsUpdated so its block fills in.
                                Async.Do(
                                    () =>
                                    {
                                        Interlocked.Increment(ref this.inUpdateStack);
                                        return documentService.GetPreviewDetails(item);
                                    },
                                    info => dispatcher.Invoke(() =>
                                    {
                                        Interlocked.Decrement(ref this.inUpdateStack);
                                        result.Details = info;
                                        parent.RowsUpdated();
                                    }),
                                    ex =>
                                    {
                                        logger.Error(ex);
                                        Interlocked.Decrement(ref this.inUpdateStack);
                                    },
                                    ThreadPriority.Normal
                                );
                            }
                            // The rows are swapped only after all rows are built, so the list
                            // drops handles the service no longer returns.
                            rows.Clear();
                            rows.AddRange(newRows);
                            parent.RowsUpdated();
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                        }
                        finally
                        {
                            // This balances the increment made before the list load, whether
                            // building the rows succeeded or threw.
                            Interlocked.Decrement(ref inUpdateStack);
                        }
                    }),
                    ex =>
                    {
                        // A failed list load resets the counter to zero so that later Update calls
                        // are not blocked.
                        inUpdateStack = 0;
                        logger.Error(ex);
                    },
                    ThreadPriority.Normal);
            }

            public IReadOnlyList<Row> Rows => rows;

            /// <summary>
            /// The work manager is told to run this work on a dedicated thread, with
            /// UPDATE_LIST_INTERVAL as its minimum interval.
            /// </summary>
            WorkThreadHandling IWork.WorkThreadHandling => WorkThreadHandling.DedicatedThread;

            TimeSpan IWork.MinInterval => UPDATE_LIST_INTERVAL;

            /// <summary>
            /// Also counts as disposed once the process is exiting, which makes Update return
            /// early.
            /// </summary>
            public bool IsDisposed => isDisposed || ProcessMonitor.HasExit;

            public void Dispose()
            {
                isDisposed = true;
            }

            void IWork.Execute()
            {
                Update();
            }

            void IRecentFilesChangedCallback.OnRecentFilesChanged()
            {
                Update();
            }
        }

        /// <summary>
        /// Adapter handed to each RecentDocumentBlock: exposes the row's current Details and
        /// forwards the block's menu, migrate and remove actions to the parent with this row's
        /// handle.
        /// </summary>
        private sealed class Row : IRecentDocumentBlockCallback
        {
            private readonly RecentProjectsOnStartPage parent;
            public Row(RecentProjectsOnStartPage parent, DocumentHandle Handle)
            {
                this.parent = parent;
                this.Handle = Handle;
                Index = Index;
            }

            public DocumentHandle Handle { get; }
            public int Index { get; set; }
            public IDocumentPreviewDetails? Details { get; set; }

            IDocumentPreviewDetails? IRecentDocumentBlockCallback.GetDocumentPreviewDetails() => Details;
            void IRecentDocumentBlockCallback.Migrate()
            {
                parent.Migrate(Handle);
            }
            bool IRecentDocumentBlockCallback.ShowOverflowMenu => true;
            void IRecentDocumentBlockCallback.OverflowClick(FrameworkElement element, RoutedEventArgs args)
            {
                parent.OverflowClick(Handle, element, args);
            }
            void IRecentDocumentBlockCallback.RemoveFromList()
            {
                parent.RemoveFromList(Handle);
            }
        }

        /// <summary>
        /// Builds a new context menu from the start-page recent-projects menus, binds it to this
        /// handle as its data context, attaches it to the clicked element and opens it at once.
        /// </summary>
        private void OverflowClick(DocumentHandle handle, FrameworkElement element, RoutedEventArgs args)
        {
            var menu = menuManager.GetMenues<DocumentHandle>(CommonApplicationContext.START_PAGE_RECENT_PROJECTS);
            var contextMenu = new ContextMenu();
            wpfMenuToControlBinderFactory
                .GetContainer(
                    menu,
                    new WpfMenuItemControlFactory<DocumentHandle>(
                        contextMenu,
                        new StaticMenuDataContextSource<DocumentHandle>(handle)))
                .SetContext(handle);
            element.ContextMenu = contextMenu;
            contextMenu.IsOpen = true;
        }

        private void RemoveFromList(DocumentHandle handle)
        {
            documentService.RemoveFromRecent(handle.ToSingleElementArray());
            // RefreshList schedules a delayed reload so the removed entry disappears from the
            // list.
            RefreshList();
        }
        private void Migrate(DocumentHandle handle)
        {
            // Runs the action of the first menu item in the migrate group for this handle; if the
            // item, the action or its value is missing, nothing happens.
            menuManager.GetMenues<DocumentHandle>(CommonApplicationContext.START_PAGE_RECENT_PROJECTS).Items
                .FirstOrDefault(x => x.GroupId == CommonMenuGroups.FILE_MIGRATE.Id)
                ?.GetAction(handle)
                ?.Value?.Execute();
        }
    }
}
