/*
 * Offers a single plain-text export of the open document, and only when the runtime configuration
 * flag "TEXTEXPORT" is true. When the export runs, it converts the document to text, asks the user
 * for a target file, writes the text there and opens the file. A message box reports any failure,
 * and the returned deferred is completed in every case.
 */
using System;
using System.Collections.Generic;
using Seldavio.Document.Model;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.QuestionResolvers;

namespace Seldavio.UI.Wpf.Exports.Text
{
    [AutoRegister]
    public sealed partial class ExportToRawText : IExportProvider
    {
        static private readonly ILogger logger = Logger.GetLogger<ExportToRawText>();
        private IDispatcher tp;
        /// <summary>
        /// Read once at construction, so a configuration change takes effect only for a new
        /// provider instance.
        /// </summary>
        private readonly bool allowTextExport;

        public ExportToRawText(IRuntimeConfigurationManager runtimeConfiguration, IDispatcher dispatcher)
        {
            tp = dispatcher;
            this.allowTextExport = runtimeConfiguration.ExistsAndIsTrue("TEXTEXPORT");
        }

        IReadOnlyList<IExport> IExportProvider.GetAvailableExports(IEditorContent editorContent)
        {
            if (allowTextExport)
            {
                return new[]
                {
                    new TextExport(editorContent, tp),
                };
            }
            // With the flag off, the provider contributes no exports.
            return EmptyList<IExport>.Value;
        }

        private sealed partial class TextExport : IExport
        {
            private IEditorContent editorContent;
            private IDispatcher dispatcher;

            /// <summary>
            /// int.MaxValue is the largest sort order any export can have.
            /// </summary>
            int IExport.SortOrder => int.MaxValue;

            TString IExport.Title { get; } = "Text¤".ToTranslatable();

            IDeferred<ZenonEmpty> IExport.Export()
            {
                Deferred<ZenonEmpty> ret = new Deferred<ZenonEmpty>();
                // Conversion, the dialog and the file write all run inside the dispatcher
                // callback. The deferred is returned immediately and is completed from within that
                // callback.
                dispatcher.Invoke(() =>
                {
                    try
                    {
                    string data = RawTextExporter.Export(this.editorContent.Document, this.editorContent.ImmutableDataManager);

                    var saveFileDialog1 = new Microsoft.Win32.SaveFileDialog()
                    {
                        Title = "Select target file",
                        Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*",
                        CheckPathExists = true,
                        OverwritePrompt = true,
                    };

                    var res = saveFileDialog1.ShowDialog();
                    // ShowDialog returns a nullable bool, so a cancelled dialog (false) and a null
                    // result both skip the write.
                    if (res.GetValueOrDefault())
                    {
                        System.IO.File.WriteAllText(saveFileDialog1.FileName, data);
                        // Opens the written file with whatever program the shell associates with
                        // it.
                        System.Diagnostics.Process.Start(saveFileDialog1.FileName);
                    }
                    }
                    catch (Exception ex)
                    {
                        // The exception is shown to the user and not rethrown, so the deferred
                        // still completes normally.
                        Seldavio.UI.Wpf.QuestionResolvers.CeMessageBox.Show(ex.Message);
                    }
                    // Runs after success, cancellation or error alike, so callers waiting on the
                    // deferred are always released.
                    ret.Complete(ZenonEmpty.Empty);
                });
                return ret;
            }
        }
    }
}
