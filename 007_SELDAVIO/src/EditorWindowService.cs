/*
 * Tracks the open editor windows: for each editor content it builds a main content view, shows it
 * in a window on the UI dispatcher, and keeps the window in a lock-guarded set until the window
 * closes. Each view comes with release actions that undo its registrations and dispose the
 * content. The window runs these when its content is replaced or it closes. At application start,
 * command-line files are resolved and opened. At shutdown, every window is closed. Language,
 * license and risk-view setting changes are pushed to every open window through the dispatcher.
 */
using Seldavio.Data.Meta;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Licensing;
using Seldavio.Printing.Four;
using Seldavio.Services;
using Seldavio.Services.License;
using Seldavio.Services.Settings;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Exports;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UserAid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Seldavio;

[AutoRegister]
public sealed class EditorWindowService(
    IC<IDispatcher> dispatcher,
    IC<IDocumentService> docmanager,
    IC<ILockVerificationService> lockVerificationService,
    IC<IUITranslator> uITranslator,
    IC<ILicenseService> licenseService,
    IC<IConstructionAidWindowService> constructionAidWindowService,
    IC<IQueryService> queryService,
    IReadOnlyList<ISeldavioDocumentLifecycleListner> editorWindowLifecycleListners,
    IC<IUserHostVariableService> userHostVariableService,
    IC<Document.Model.Schema.IRiskItemsSchemaVisibleSupportManager> riskItemsSchemaUISupportManager,
    IC<IDirectiveViewerService> directiveViewerService,
    IC<IWpfDataToContentLookupService> dataToContentLookupService,
    IC<IClientStatusService> clientStatusService,
    IC<IDataMetaResolverManager> dataMetaResolverManager,
    IC<IPrintoutManager> printoutManager,
    IC<IDataMetaResolverManager> metaResolverManager,
    IC<IExportManager> exportManager,
    IC<IRiskItemDescriptionViewerService> riskItemDescriptionViewerService,
    IC<ILicenseSettingsService> licenseSettingsService,
    IC<ISettingsDataService> settingsDataService
    ) :
    IEditorWindowService,
    IUserLanguageChangeListner,
    ILicenseStateChangeListner,
    IApplicationStartupService,
    IApplicationExitService,
    IRiskViewUISettingsChangeListner
{

    /// <summary>
    /// The set uses InstanceComparer instead of the window's own equality. Every reader copies it
    /// under lockObject and iterates the copy, so a window that closes during iteration and removes
    /// itself from the set does not change the loop.
    /// </summary>
    private static readonly ILogger logger = Logger.GetLogger<EditorWindowService>();
    private readonly HashSet<EditorWindow> editorWindows = new(InstanceComparer<IEditorWindow>.Instance);
    private readonly object lockObject = new();

    /// <summary>
    /// Startup and exit report 0, while the language listener reports int.MaxValue; how these
    /// values order the services is decided by the code that calls them.
    /// </summary>
    int IApplicationStartupService.SortOrder => 0;
    int IApplicationExitService.SortOrder => 0;
    int IUserLanguageChangeListner.SortOrder => int.MaxValue;

    /// <summary>
    /// Builds the view for one document and registers the status bar handler, adapter status
    /// updater, status callback and manual persistence callback. It returns them together with one
    /// release action that undoes these registrations. forceCloseWindow is handed to the adapter
    /// status updater so that it can close the window itself.
    /// </summary>
    private ContentContainer GetMainContent(IEditorContent docContainer, Action forceCloseWindow)
    {
        var content = new MainContent(
            docContainer,
            lockVerificationService.Instance,
            uITranslator.Instance,
            licenseService.Instance,
            constructionAidWindowService.Instance,
            dispatcher.Instance,
            docmanager.Instance,
            riskItemsSchemaUISupportManager.Instance,
            userHostVariableService.Instance,
            directiveViewerService.Instance,
            dataToContentLookupService.Instance,
            clientStatusService.Instance,
            printoutManager.Instance,
            exportManager.Instance,
            riskItemDescriptionViewerService.Instance,
            licenseSettingsService.Instance,
            settingsDataService.Instance
            );
        content.LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();

        // Collects release actions for the ContentContainer; one action is added below, and the
        // window runs them in list order.
        List<Action> det = [];

        var shareInfoUpdater = new DocumentStatusBarHandler(docContainer, dataToContentLookupService.Instance, uITranslator.Instance, dataMetaResolverManager.Instance, clientStatusService.Instance);
        // The instance is not stored; the only reference kept here is the constructor call itself.
        _ = new AdapterStatusInfoUpdater(docContainer, uITranslator.Instance, clientStatusService.Instance, metaResolverManager.Instance, forceCloseWindow);
        var statusCallback = new MainWindowStatusCallback(content, docContainer.Handle);
        clientStatusService.Instance.RegisterCallback(statusCallback);

        docContainer.RegisterManualPersistenceQueueCallback(content);
        // Listeners are told the window closed before anything is unregistered. docContainer is
        // disposed last because every earlier step still reads its Handle.
        det.Add(() =>
        {
            foreach (var notifier in editorWindowLifecycleListners)
            {
                notifier.EditorWindowClosed(docContainer.Handle);
            }
            content.Unregister();
            shareInfoUpdater.Dispose();
            docContainer.UnregisterManualPersistenceQueueCallback(content);
            clientStatusService.Instance.UnregisterAll(docContainer.Handle);
            clientStatusService.Instance.UnregisterCallback(statusCallback);
            dataToContentLookupService.Instance.UnregisterAll(docContainer.Handle);
            docContainer.Dispose();
        });
        return new ContentContainer(content, det);
    }

    public IDeferred<ITryResult<IEditorWindow>> CreateAndShow(IEditorContent docContainer)
    {
        // The deferred is completed on the dispatcher only after the window is shown; this method
        // completes it only with success.
        var deferred = new Deferred<ITryResult<IEditorWindow>>();
        dispatcher.Instance.Invoke(() =>
        {
            var window = new EditorWindow(dispatcher.Instance);
            // Restores the saved size and placement under the "editorWindow" key, falling back to
            // a centered window in the normal state.
            WpfExtensions.InitWindowSizeAndLocation(window, userHostVariableService.Instance, "editorWindow", WindowStartupLocation.CenterScreen, WindowState.Normal, null);
            var det = GetMainContent(docContainer, () =>
            {
                window.Close();
            });

            window.SetEditorContent(det);
            // Pushes the focused element's binding into its source first, so that an edit still in
            // a text box counts toward ManualPersistenceQueueCount before it is read.
            window.Closing += (s, e) =>
            {
                if (Keyboard.FocusedElement is FrameworkElement element)
                {
                    element.UpdateSource();
                }
                // The yes/no/cancel prompt is shown only while changes are queued for manual
                // persistence; otherwise the window closes without asking.
                if (window.EditorContent.ManualPersistenceQueueCount > 0)
                {
                    var answer = CeMessageBox.ShowYesNoCancel("Dokumentet innehåller osparade ändringar. Vill du spara innan du stänger?¤".ToTranslatable(), "Ja, spara ändringarna¤".ToTranslatable(), "Nej, spara inte¤".ToTranslatable(), uITranslator.Instance, Seldavio.UI.Wpf.Resources.IconEnum.Information);
                    switch (answer)
                    {
                        // Yes cancels this close and flushes. On success the callback calls Close
                        // again, which runs this handler once more. On failure the message is
                        // shown and the window stays open.
                        case CeMessageBox.MessageBoxResult.Yes:
                            e.Cancel = true;
                            window.EditorContent.Flush().AddCallback(res =>
                            {
                                dispatcher.Instance.Invoke(() =>
                                {
                                    if (!res)
                                    {
                                        CeMessageBox.Show(res.Message.Translate(uITranslator.Instance));
                                    }
                                    else
                                    {
                                        window.Close();
                                    }
                                });
                            });
                            break;
                        // No lets the close go ahead without flushing; the queued changes are then
                        // dropped when the Closed handlers release the content.
                        case CeMessageBox.MessageBoxResult.No:
                            break;
                        case CeMessageBox.MessageBoxResult.Cancel:
                            e.Cancel = true;
                            break;
                    }

                }
            };
            // The constructor's Closed handler was subscribed first, so the content is released
            // before the window leaves the set.
            window.Closed += (s, e) =>
            {
                lock (lockObject)
                {
                    editorWindows.Remove(window);
                }
            };
            // Added before Show and before the deferred completes, so GetIfOpen can find the
            // window as soon as a caller receives the result.
            lock (lockObject)
            {
                editorWindows.Add(window);
            }
            window.Show();
            deferred.Complete(TryResult<IEditorWindow>.GetSuccess(window));

            // Listeners are notified only after the deferred is completed, in list order.
            foreach (var lifecycleListener in editorWindowLifecycleListners)
            {
                lifecycleListener.EditorWindowOpened(window);
            }

        });
        return deferred;
    }

    private IReadOnlyList<IEditorWindow> GetOpenEditors()
    {
        lock (lockObject)
        {
            // Returns a copy, so callers iterate without holding the lock.
            return [.. editorWindows];
        }
    }

    /// <summary>
    /// Scans the snapshot and compares handles with DocumentHandleComparer; the first match wins,
    /// and Fail is returned when no window shows the handle.
    /// </summary>
    public ITryResult<IEditorWindow> GetIfOpen(DocumentHandle handle)
    {
        foreach (var window in GetOpenEditors())
        {
            if (DocumentHandleComparer.Instance.Equals(window.EditorContent.Handle, handle))
            {
                return TryResult<IEditorWindow>.GetSuccess(window);
            }
        }
        return TryResult<IEditorWindow>.Fail;
    }

    void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
    {
        WithAllOpenWindows(w =>
        {
            w.UpdateLanguage();
        });
    }
    void IRiskViewUISettingsChangeListner.RiskViewMeasureTypeChanged(RiskViewMeasureTypeEnum newvalue)
    {
        WithAllOpenWindows(w =>
        {
            w.ReloadRiskTabContent();
        });
    }
    /// <summary>
    /// Runs the action on the dispatcher for a snapshot of the windows taken under the lock;
    /// windows opened after the snapshot are not reached.
    /// </summary>
    private void WithAllOpenWindows(Action<EditorWindow> action)
    {
        dispatcher.Instance.Invoke(() =>
        {
            EditorWindow[] windows;
            lock (lockObject)
            {
                windows = [.. editorWindows];
            }
            foreach (var window in windows)
            {
                action(window);
            }
        });
    }
    /// <summary>
    /// Follows the same snapshot-on-dispatcher pattern as WithAllOpenWindows, refreshing each
    /// window after a license check.
    /// </summary>
    void ILicenseStateChangeListner.LicenseStateChanged(bool lockVerified, LicenseCheckState licenseCheckState)
    {
        dispatcher.Instance.Invoke(() =>
        {
            EditorWindow[] windows;
            lock (lockObject)
            {
                windows = [.. editorWindows];
            }
            foreach (var window in windows)
            {
                window.UpdateWindowAfterCheck();
            }
        });
    }

    /// <summary>
    /// Brings an already open document to the front. Otherwise it opens the document read-write
    /// through the query service and shows it when the open succeeds; a failed open shows nothing
    /// here.
    /// </summary>
    private void EnsureOpenAndFocused(IReadOnlyList<DocumentHandle> handles)
    {
        foreach (var handle in handles)
        {
            var win = GetIfOpen(handle);
            if (win.Success)
            {
                win.Value.Focus();
            }
            else
            {
                queryService.Instance.TryCompleteOperation(a => docmanager.Instance.Open(handle, Seldavio.Data.Contract.AccessTypeEnum.ReadWrite, a)).AddCallback(res =>
                {
                    if (res.Success)
                    {
                        // CreateAndShow dispatches to the UI thread itself, so the thread this
                        // callback runs on does not matter.
                        CreateAndShow(res.Value);
                    }
                });
            }
        }
    }

    /// <summary>
    /// A null or empty list is ignored; otherwise the work runs through the dispatcher.
    /// </summary>
    void IEditorWindowService.FocusOrOpen(IReadOnlyList<DocumentHandle> handles)
    {
        if (!handles.IsNullOrEmpty())
        {
            dispatcher.Instance.Invoke(() =>
            {
                EnsureOpenAndFocused(handles);
            });

        }
    }

    /// <summary>
    /// This service never vetoes application shutdown.
    /// </summary>
    bool IApplicationExitService.QueryApplicationCloseDown(IApplicationExitParameters parameters)
    {
        return true;
    }

    void IApplicationExitService.ApplicationClosingDown(IApplicationExitParameters parameters)
    {
        CloseAllWindows();
    }

    /// <summary>
    /// This calls Window.Close directly rather than the marshalling IEditorWindow.Close, so it runs
    /// on the caller's thread. Each window's Closing handler can still prompt and cancel.
    /// </summary>
    private void CloseAllWindows()
    {
        EditorWindow[] windows;
        lock (lockObject)
        {
            windows = [.. editorWindows];
        }
        foreach (var window in windows)
        {
            window.Close();
        }
    }

    /// <summary>
    /// The dispatcher and document service are read before the background work starts. File names
    /// are resolved at below-normal priority, failures are only logged, and windows are opened only
    /// if at least one handle was resolved.
    /// </summary>
    void IApplicationStartupService.ApplicationStarted(IApplicationStartupParameters parameters)
    {
        var uiDispatcher = dispatcher.Instance;
        var docman = docmanager.Instance;
        if (!parameters.CommandLineFiles.IsNullOrEmpty())
        {
            Async.Do(() =>
            {
                // Resolve file names
                return docman.ResolveStartupArgument(parameters.CommandLineFiles);
            }, handles =>
            {
                if (handles.Count > 0)
                {
                    uiDispatcher.Invoke(() =>
                    {
                        EnsureOpenAndFocused(handles);
                    });
                }
            }, ex =>
            {
                logger.Error(ex);
            }, ThreadPriority.BelowNormal);

        }
    }

    /// <summary>
    /// Finds the window showing currentContent by reference equality. The UI state is captured
    /// before SetEditorContent, because that call releases the old view. Throws when no window
    /// shows the content.
    /// </summary>
    private ITryResult<IEditorWindow> ReplaceContent(IEditorContent currentContent, IEditorContent newContent, bool preserveUIState)
    {
        var exisingWindow = editorWindows
            .Where(x => x.EditorContent == currentContent)
            .FirstOrDefault();
        if (exisingWindow is not null)
        {
            IReadOnlyList<ControlUIState>? uistate = null;
            if (preserveUIState)
            {
                uistate = exisingWindow.GetControlUIState();
            }
            var det = GetMainContent(newContent, () =>
            {
                exisingWindow.Close();
            });
            exisingWindow.SetEditorContent(det);
            if (preserveUIState)
            {
                exisingWindow.RestoreState(new ControlUIStateContainer(uistate));
            }
            return TryResult<IEditorWindow>.GetSuccess(exisingWindow);
        }
        throw new Exception("Content is not currently showing");

    }

    /// <summary>
    /// Runs the swap on the dispatcher and completes the deferred with its result.
    /// </summary>
    IDeferred<ITryResult<IEditorWindow>> IEditorWindowService.ReplaceContent(IEditorContent currentContent, IEditorContent newContent, bool preserveUIState)
    {
        var deferred = new Deferred<ITryResult<IEditorWindow>>();
        dispatcher.Instance.Invoke(() =>
        {
            deferred.Complete(ReplaceContent(currentContent, newContent, preserveUIState));
        });
        return deferred;
    }

    /// <summary>
    /// Pairs a view with the actions that must run when it is unloaded.
    /// </summary>
    private sealed record ContentContainer(MainContent MainContent, IReadOnlyList<Action> ReleaseActions);

    /// <summary>
    /// The fixed 1324 by 749 size set in the constructor is the value InitWindowSizeAndLocation
    /// starts from. Closing the window releases its current content.
    /// </summary>
    private sealed class EditorWindow : Window, IEditorWindow
    {
        private ContentContainer? currentContent;
        private readonly IDispatcher dispatcher;

        public EditorWindow(IDispatcher dispatcher)
        {
            Height = 749;
            Width = 1324;
            this.dispatcher = dispatcher;
            this.Closed += (s, e) =>
            {
                ReleaseCurrent();
            };
        }

        /// <summary>
        /// Null before content is set and after the content has been released.
        /// </summary>
        public IEditorContent? EditorContent => currentContent?.MainContent?.editorContent;

        /// <summary>
        /// Releases the previous content first, then installs the new view as Content and its
        /// document as DataContext.
        /// </summary>
        public void SetEditorContent(ContentContainer contentContainer)
        {
            ReleaseCurrent();
            logger.Info("Set editor content: " + contentContainer.MainContent.editorContent.Handle.ToString());

            contentContainer.MainContent.VerticalAlignment = VerticalAlignment.Stretch;
            contentContainer.MainContent.HorizontalAlignment = HorizontalAlignment.Stretch;
            currentContent = contentContainer;
            this.Content = contentContainer.MainContent;
            this.DataContext = contentContainer.MainContent.editorContent.Document;
        }

        /// <summary>
        /// Assumes content has been set, because the field is dereferenced without a null check.
        /// </summary>
        public IReadOnlyList<ControlUIState> GetControlUIState()
        {
            return currentContent!.MainContent.GetControlUIState();
        }

        public void RestoreState(IControlUIStateContainer stateContainer)
        {
            currentContent!.MainContent.RestoreState(stateContainer);
        }

        /// <summary>
        /// Runs each release action and then clears the field, so a second call, such as Closed
        /// after a replacement, does nothing.
        /// </summary>
        private void ReleaseCurrent()
        {
            if (currentContent is not null)
            {
                logger.Info("Unloading editor content: " + currentContent.MainContent.editorContent.Handle.ToString());
                foreach (var release in currentContent.ReleaseActions)
                {
                    release();
                }
                currentContent = null;
            }
        }

        /// <summary>
        /// Making the window topmost and resetting it through a queued BeginInvoke raises it above
        /// other windows without leaving it pinned on top.
        /// </summary>
        public void BringToFront()
        {
            this.Activate();
            this.Topmost = true;
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                this.Topmost = false;

            });
        }

        /// <summary>
        /// Marshals to the window's dispatcher so that callers on other threads can focus it.
        /// </summary>
        void IEditorWindow.Focus()
        {
            dispatcher.Invoke(() =>
            {
                this.Focus();
                this.BringToFront();
            });
        }
        public void UpdateLanguage()
        {
            currentContent?.MainContent?.UpdateLanguage();
        }
        public void ReloadRiskTabContent()
        {
            currentContent?.MainContent?.ReloadRiskTabContent();
        }
        public void UpdateWindowAfterCheck()
        {
            currentContent?.MainContent?.UpdateWindowAfterCheck();
        }

        /// <summary>
        /// Through the interface, closing is marshalled; code holding an EditorWindow reference
        /// reaches Window.Close directly.
        /// </summary>
        void IEditorWindow.Close()
        {
            dispatcher.Invoke(Close);
        }
    }


    /// <summary>
    /// Forwards status updates for one document handle to its view. Dispose only sets the flag
    /// reported through IsDisposed; SetStatus does not check it.
    /// </summary>
    private sealed class MainWindowStatusCallback : IClientStatusCallback
    {
        private MainContent mainWindow;
        private DocumentHandle handle;
        private bool isDisposed;

        public MainWindowStatusCallback(MainContent mainWindow, DocumentHandle handle)
        {
            this.mainWindow = mainWindow;
            this.handle = handle;
        }

        public void Dispose()
        {
            isDisposed = true;
        }

        DocumentHandle IClientStatusCallback.Handle => handle;
        bool IClientStatusCallback.IsDisposed => isDisposed;

        void IClientStatusCallback.SetStatus(IClientStatusInfo status)
        {
            mainWindow.UpdateStatus(status);
        }
    }
}
