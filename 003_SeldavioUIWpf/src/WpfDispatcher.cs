/*
 * Runs work on the application's UI dispatcher. Invoke runs synchronously, and inline when the
 * caller is already on that thread. InvokeAsync queues the work at a given priority and does not
 * wait for it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// Runs work on the UI thread.
    /// </summary>
    public interface IWpfDispatcher : IDispatcher
    {
        void InvokeAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal);
    }

    /// <summary>
    /// The dispatcher of the application's UI thread.
    /// </summary>
    [AutoRegister]
    public sealed class WpfDispatcher : IWpfDispatcher
    {
        /// <summary>
        /// With no Application.Current it falls back to the calling thread's dispatcher, which WPF
        /// creates for that thread if none exists.
        /// </summary>
        private static Dispatcher UiDispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        void IDispatcher.Invoke(Action action)
        {
            var dispatcher = UiDispatcher;
            // A call from the UI thread itself runs the action at once rather than going through
            // Dispatcher.Invoke.
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        void IWpfDispatcher.InvokeAsync(Action action, DispatcherPriority priority)
        {
            UiDispatcher.InvokeAsync(action, priority);
        }
    }
}
