/*
 * Shows the latest document-history transactions as stacked blocks in a scrolling panel, highest
 * index on top, each with a button that exports the document state at that point. FetchLatest
 * loads the last 100 transactions off the UI thread and passes them through Invoke to SetBlocks.
 * SetBlocks reuses blocks already shown, drops the rest and calls PlaceControls to stack them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Seldavio.Data.DeltaFile;
using Seldavio.Services;
using System.Drawing;
using Seldavio.Data.Contract;
using Seldavio.Data.Meta;
using System.Collections.Generic;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using System.Linq;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf {
    public partial class FormVeryTemporaryHistoryViewer : Form {
        private readonly IDataMetaResolverManager dataMetaResolverManager;
        private readonly IUITranslator translator;
        private readonly IDocumentHistory documentHistory;
        /// <summary>
        /// Runs one relayout 300 ms after a size change: the resize overrides enable it and
        /// PlaceControls disables it again.
        /// </summary>
        private readonly Timer resizeTimer;
        private readonly Timer fetchTimer;
        private static readonly ILogger logger = Logger.GetLogger<FormVeryTemporaryHistoryViewer>();

        public FormVeryTemporaryHistoryViewer(IDocumentHistory documentHistory, IDataMetaResolverManager dataMetaResolverManager, IUITranslator translator) {
            this.documentHistory = documentHistory;
            this.dataMetaResolverManager = dataMetaResolverManager;
            this.translator = translator;
            InitializeComponent();
            this.Font = new Font("Segoe UI", 9);
            this.Text = ApplicationConstants.APPLICATION_NAME + " History viewer";
            panel1.BackColor = Color.DarkGray;
            resizeTimer = new Timer { Interval = 300 };
            resizeTimer.Tick += (s, e) => {
                PlaceControls();
            };
            resizeTimer.Enabled = false;
            fetchTimer = new Timer { Interval = 1500 };
            fetchTimer.Tick += (s, e) => {
                // Polls only while the panel is scrolled to the top, because PlaceControls resets
                // the scroll position to 0 and would otherwise pull a user away from older blocks.
                if (panel1.VerticalScroll.Value == 0) {
                    FetchLatest();
                }
            };
            // The designer leaves the box unchecked, so polling starts off; checking it fetches at
            // once, and FetchLatest turns the timer on when that fetch completes.
            fetchTimer.Enabled = chkAutoFetch.Checked;
            chkAutoFetch.CheckedChanged += (s, e) => {
                if (chkAutoFetch.Checked) {
                    FetchLatest();
                }
                else {
                    fetchTimer.Enabled = false;
                }
            };
        }
        
        private void FetchLatest() {
            // Stopping first keeps ticks from starting another fetch while this one runs; the
            // callback turns the timer back on only if auto fetch is still checked.
            fetchTimer.Stop();
            Async.Do(() => documentHistory.GetLast(100), (arr) => {
                Action action = () => {
                    // Checked again here because the form can be closed between the outer check
                    // and the moment Invoke runs this action on the UI thread; an Invoke that
                    // throws meanwhile is only logged at debug level.
                    if (!IsDisposed) {
                        fetchTimer.Enabled = chkAutoFetch.Checked;
                        SetBlocks(arr);
                    }
                };
                if (!IsDisposed) {
                    try {
                        Invoke(action);
                    }
                    catch (Exception e) {
                        logger.Debug(e.Message);
                    }
                }
            });
        }
        
        private class Block : Control {
            public Block(string date, string changedBy, IReadOnlyList<string> delta, int index, Action<int> export) {
                List<Control> extraControls_ = new List<Control>();
                extraControls_.Add(new Label { Text = date, AutoSize = false, Bounds = new Rectangle(15, 15, 150, 20) });
                extraControls_.Add(new Label { Text = changedBy, AutoSize = false, Bounds = new Rectangle(15, 35, 150, 40) });
                Button btn = new Button { Text = "Export from here", Bounds = new Rectangle(15, 70, 140, 32) };
                btn.Click += (s, e) => export(index);
                extraControls_.Add(btn);
                int d = 15;
                foreach (string s in delta) {
                    extraControls_.Add(new Label { Text = s, AutoSize = false, Bounds = new Rectangle(165, d, 1000, 20) });
                    d += 20;
                }
                this.Controls.AddRange(extraControls_.ToArray());
                // The user label spans y 35 to 75 and the button starts at y 70, so the button is
                // raised to stay clickable where they overlap.
                btn.BringToFront();
                this.Index = index;
                // d ends at 15 plus 20 per delta line, with a floor of 110 to fit the left column;
                // 3 lines give 75, so 110, while 13 lines give 275.
                this.RequestHeight = Math.Max(d, 110);
                this.BackColor = Color.White;
            }
            
            public int RequestHeight { get; }
            public int Index { get; }
        }

        public void SetBlocks(IReadOnlyList<IDataTransaction> transactions) {
            // Existing blocks whose index is still present are kept, and every other child of the
            // panel, block or not, is removed, so only new indexes get freshly built blocks.
            Dictionary<int, Block> blocks = new Dictionary<int, Block>();
            HashSet<int> indexes = transactions.Select(x => x.Index).ToHashSet();
            foreach (Control v in panel1.Controls.Cast<Control>().ToList()) {
                if (v is Block blk && indexes.Contains(blk.Index)) {
                    blocks[blk.Index] = blk;
                }
                else {
                    panel1.Controls.Remove(v);
                }
            }
            var newControls = new List<Control>();
            foreach (var transaction in transactions) {
                if (!blocks.ContainsKey(transaction.Index)) {
                    var deltas = transaction.Changes.Select(x => dataMetaResolverManager.ResolveDelta(x.Id, x.Previous, x.Next)).Select(x => x.Transition.Translate(translator).Replace(Environment.NewLine, " ")).Distinct().EnsureList();
                    // Caps a block at 12 delta lines plus a summary line; 15 distinct deltas
                    // become 12 lines and "(plus 3 changes)".
                    if (deltas.Count > 12) {
                        deltas = deltas.Take(12).Append("(plus " + (deltas.Count - 12) + " changes)").EnsureList();
                    }
                    var block = new Block(transaction.DateAndTime.ToShortDateString() + " " + transaction.DateAndTime.ToShortTimeString(), transaction.User, deltas, transaction.Index, (i) => ExportFile(i));
                    blocks[transaction.Index] = block;
                    newControls.Add(block);
                }
            }
            panel1.Controls.AddRange(newControls.ToArray());
            PlaceControls();
        }

        protected override void OnResize(EventArgs e) {
            // The null check is needed because InitializeComponent sets the form's size before the
            // constructor assigns resizeTimer, and that can call this override.
            resizeTimer?.Start();
            base.OnResize(e);
        }

        protected override void OnSizeChanged(EventArgs e) {
            resizeTimer?.Start();
            base.OnSizeChanged(e);
        }

        private void PlaceControls() {
            resizeTimer.Enabled = false;
            panel1.VerticalScroll.Value = 0;
            // Each block sits 5 pixels below the previous one, so heights 110 and 275 land at y 5
            // and y 120, with the next at y 400.
            Block[] controls = panel1.Controls.OfType<Block>().OrderByDescending(x => x.Index).ToArray();
            int ypos = 5;
            int width = panel1.Width - 40;
            foreach (var c in controls) {
                c.Bounds = new Rectangle(5, ypos, width, c.RequestHeight);
                ypos += c.RequestHeight + 5;
            }
        }

        private void ExportFile(int index) {
            using (var dlg = new SaveFileDialog()) {
                dlg.Filter = "seldavio files|*.seldavio|All files|*.*";
                dlg.DefaultExt = ".seldavio";
                dlg.CheckPathExists = true;
                dlg.OverwritePrompt = true;
                if (dlg.ShowDialog() == DialogResult.OK) {
                    // The bytes come from ExportPointInTimeState for the block's index; cancelling
                    // the dialog writes nothing.
                    File.WriteAllBytes(dlg.FileName, documentHistory.ExportPointInTimeState(index));
                }
            }
        }
    }
}
