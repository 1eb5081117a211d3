using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Toolbox.RuntimeCompiling;

/// <summary>A property of an interface that <see cref="TypeFactory"/> implements.</summary>
public sealed record Property(string Name, Type PropertyType, bool CanRead, bool CanWrite);

/// <summary>An object whose properties are read and written through a data value mapper.</summary>
public interface IPropertyAccessInstance
{
   IDataValueMapper Mapper { get; }
}

public interface IPropertyToDataIdMapper
{
   DataId GetDataId(string propertyName);
}

/// <summary>
/// Raises PropertyChanged on a generated object when the mapper behind it reports that a value changed;
/// listens to the mapper only while someone listens to the object.
/// </summary>
public sealed class NotifyPropertyChangeCallbackHandler : IDataChangedCallback, IDisposable
{
   private readonly object sender;
   private readonly IDataValueMapper mapper;
   private readonly IDispatcher dispatcher;
   private readonly List<PropertyChangedEventHandler> handlers = new();

   public NotifyPropertyChangeCallbackHandler(object sender, IDataValueMapper mapper, IDispatcher dispatcher) {
      this.sender = sender;
      this.mapper = mapper;
      this.dispatcher = dispatcher;
   }

   public void Add(PropertyChangedEventHandler handler) {
      lock (handlers) {
         handlers.Add(handler);
         // Subscribes to the mapper on the first handler and unsubscribes on the last, so an
         // object nobody listens to gets no mapper callbacks.
         if (handlers.Count == 1) mapper.RegisterCallback(this);
      }
   }

   public void Remove(PropertyChangedEventHandler handler) {
      lock (handlers) {
         // Removing an unknown handler changes nothing and never unregisters.
         if (handlers.Remove(handler) && handlers.Count == 0) mapper.UnregisterCallback(this);
      }
   }

   void IDataChangedCallback.DataChanged(IDataChangeArgument arguments) {
      PropertyChangedEventHandler[] targets;
      // Copied under the lock and raised outside it, so handlers may subscribe or unsubscribe
      // while being raised.
      lock (handlers) targets = handlers.ToArray();
      // A nested change is reported under the first segment of its path, and each name is raised
      // once per callback.
      var names = arguments.Changes.Select(x => x.Id.Path.Count > 0 ? x.Id.Path[0] : x.Id.Leaf).Distinct().ToArray();
      if (targets.Length == 0 || names.Length == 0) return;
      void Raise() {
         foreach (var name in names)
            foreach (var handler in targets)
               handler(sender, new PropertyChangedEventArgs(name));
      }
      // Without a dispatcher, handlers run on whatever thread the mapper calls back on.
      if (dispatcher != null) dispatcher.Invoke(Raise);
      else Raise();
   }

   public void Dispose() {
      lock (handlers) {
         if (handlers.Count > 0) mapper.UnregisterCallback(this);
         handlers.Clear();
      }
   }
}
