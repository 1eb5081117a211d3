/*
 * Base for services that keep one reusable, non-modal window showing the latest data item. Update
 * stores the data, creates a window through CreateWindow when no usable one exists, fills it
 * through UpdateWindow and shows it. Every access to the window field runs inside a dispatcher
 * Invoke, and the window's Topmost setting follows application activation. A user language change
 * refills the window with the last data. The constructor also registers an exit action with
 * ProcessMonitor that closes the window.
 */
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using static Seldavio.UI.Wpf.QuestionResolvers.CeMessageBox;

namespace Seldavio
{
    public abstract class HelpWindowBase<TWindow, TData> : IWpfApplciationActivationChangeCallback, IUserLanguageChangeListner
        where TWindow : Window
        where TData : class
    {
        int IUserLanguageChangeListner.SortOrder => int.MaxValue;

        private readonly IC<IUserHostVariableService> userHostVariableService;
        private readonly IC<IDispatcher> dispatcher;
        private readonly IWpfApplicationActivationService wpfApplicationActivationService;

        protected HelpWindowBase(IC<IUserHostVariableService> userHostVariableService, IC<IDispatcher> dispatcher, IWpfApplicationActivationService wpfApplicationActivationService)
        {
            this.userHostVariableService = userHostVariableService;
            this.dispatcher = dispatcher;
            this.wpfApplicationActivationService = wpfApplicationActivationService;
            this.wpfApplicationActivationService.RegisterCallback(this);
            ProcessMonitor.AddOnExitAction(() => CloseWindowIfOpen(), 6 * 1000);
        }

        private TWindow window;

        /// <summary>
        /// Returns a deferred that completes once the window, if there is one, has been closed and
        /// the field cleared. An exception from Close is logged and passed to the deferred instead.
        /// </summary>
        protected IDeferred<ZenonEmpty> CloseWindowIfOpen()
        {
            var res = new Deferred<ZenonEmpty>();
            dispatcher.Instance.Invoke(delegate
            {
                try
                {
                    if (window != null)
                    {
                        window.Close();
                        window = null;
                    }

                    res.Complete(ZenonEmpty.Empty);
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    res.Error(ex);
                }
            });

            return res;
        }

        private TData lastSetData = null;

        protected void Update(TData data)
        {
            dispatcher.Instance.Invoke(delegate
            {
                // Stored first, so a later language change refills the window with the newest
                // item.
                lastSetData = data;

                // A window that exists but is no longer loaded, as after it has been closed, is
                // dropped, and a new one is created below.
                if (window != null && !window.IsLoaded)
                {
                    window.Close();
                    window = null;
                }

                if (window == null)
                {
                    window = CreateWindow(data);
                    window.InitWindowSizeAndLocation(this.userHostVariableService.Instance, GetType().FullName);
                    // A new window starts topmost only while the application is active;
                    // ApplicationActiveChanged keeps it in step after that.
                    window.Topmost = wpfApplicationActivationService.GetApplicationIsActive();

                }

                UpdateWindow(window, data);

                window.Show();
            });
        }

        void IWpfApplciationActivationChangeCallback.ApplicationActiveChanged(bool isActive)
        {
            dispatcher.Instance.Invoke(delegate
            {
                if (window != null)
                {
                    window.Topmost = isActive;
                }
            });
        }

        protected abstract TWindow CreateWindow(TData data);

        protected abstract void UpdateWindow(TWindow window, TData data);

        void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
        {
            dispatcher.Instance.Invoke(delegate
            {
                if (window != null && lastSetData != null)
                {
                    UpdateWindow(window, lastSetData);
                }
            });
        }

        private static readonly ILogger logger = Logger.GetLogger<DirectiveViewerService>();
    }
}
