/*
 * Passes the application's Activated and Deactivated events on to registered callbacks and reports
 * whether any application window is active. A lock guards the callback set, and dispatch works on
 * a snapshot of it.
 */
using Seldavio.Services;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf;

using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Seldavio
{
    [AutoRegister]
    public sealed class WpfApplicationActivationService : IWpfApplicationActivationService
    {
        /// <summary>
        /// The set uses InstanceComparer, so a callback that the comparer considers a duplicate is
        /// stored only once.
        /// </summary>
        private readonly HashSet<IWpfApplciationActivationChangeCallback> callbacks = new HashSet<IWpfApplciationActivationChangeCallback>(InstanceComparer<IWpfApplciationActivationChangeCallback>.Instance);
        public WpfApplicationActivationService()
        {
            // Application.Current must already exist when this service is constructed, because the
            // handlers are attached to it here.
            var a = Application.Current;
            a.Deactivated += (s, e) =>
            {
                SendEvents(false);
            };

            a.Activated += (s, e) =>
            {
                SendEvents(true);
            };
        }

        private void SendEvents(bool isactive)
        {
            IWpfApplciationActivationChangeCallback[] csf;
            lock (callbacks)
            {
                // Callbacks are invoked from a copy taken under the lock, so they may register or
                // unregister during dispatch, and no lock is held while they run.
                csf = callbacks.ToArray();
            }
            foreach (var x in csf)
            {
                x.ApplicationActiveChanged(isactive);
            }
        }

        bool IWpfApplicationActivationService.GetApplicationIsActive()
        {
            // True when at least one of the application's windows is active.
            return Application.Current.Windows.OfType<Window>().Any((x) => x.IsActive);
        }

        void IWpfApplicationActivationService.RegisterCallback(IWpfApplciationActivationChangeCallback callback)
        {
            lock (callbacks)
            {
                callbacks.Add(callback);
            }
        }

        void IWpfApplicationActivationService.UnRegisterCallback(IWpfApplciationActivationChangeCallback callback)
        {
            lock (callbacks)
            {
                callbacks.Remove(callback);
            }
        }
    }
}
