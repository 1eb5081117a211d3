/*
 * Keeps one PropertyChanged handler per subscriber object, keyed by reference on the delegate's
 * target, and calls the subclass's RegisterEventHandlers lazily on the first subscription.
 * RaiseEvent invokes every stored handler with the property name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Collections;

namespace Seldavio.UI.Wpf {
	public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged {
		private readonly Dictionary<object, PropertyChangedEventHandler> eventHandlersByTarget = new Dictionary<object, PropertyChangedEventHandler>(InstanceComparer<object>.Instance);
		private bool eventHandlersSet;
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
			add {
				if (!eventHandlersSet) {
					RegisterEventHandlers();
					eventHandlersSet = true;
				}
				// A second subscription from the same target replaces the first.
				eventHandlersByTarget[value.Target] = value;
			}
			remove {
				eventHandlersByTarget.TryRemove(value.Target);
			}
		}

		protected abstract void RegisterEventHandlers();

		protected void RaiseEvent(string propertyName) {
			foreach (PropertyChangedEventHandler handler in eventHandlersByTarget.Values) {
				handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
