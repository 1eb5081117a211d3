/*
 * A List that satisfies IObservableCollection but never notifies: the explicit event accessors
 * discard handlers, and New and MoveToIndex always throw. Items can still be added through the
 * List members.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Seldavio.Toolbox.Collections
{
    public sealed class EmptyObservableCollection<T> : List<T>, IObservableCollection<T>
    {
        T IObservableCollection<T>.New() => throw new Exception("Cannot create new instances in (" + typeof(EmptyObservableCollection<T>).FullName + ")");

        public void MoveToIndex(T item, int index) => throw new NotSupportedException("Cannot move items in (" + typeof(EmptyObservableCollection<T>).FullName + ")");

        event NotifyCollectionChangedEventHandler? INotifyCollectionChanged.CollectionChanged
        {
            // Handlers are neither stored nor invoked, so subscribing and unsubscribing do
            // nothing.
            add { }
            remove { }
        }

        event PropertyChangedEventHandler? INotifyPropertyChanged.PropertyChanged
        {
            add { }
            remove { }
        }
    }
}
