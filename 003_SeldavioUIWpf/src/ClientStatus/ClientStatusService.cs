/*
 * Routes status and progress reports to registered callbacks, grouped by document handle. Each
 * handle gets a ClientStatusByHandle, created on first use under the service lock and added to the
 * work manager as an IWork. The setters only push reports onto stacks. Execute later picks the
 * newest live progress, else the newest live status, else an empty status, and sends it through
 * the dispatcher to each callback whose last received value differs. When the last callback of a
 * handle unregisters, that handler is disposed and removed from the map.
 */
namespace Seldavio.UI.Wpf.ClientStatus;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Seldavio.Document.Model;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;

[AutoRegister]
public sealed class ClientStatusService : IClientStatusService
{
  public ClientStatusService(
    IC<IWorkManager> workManager,
    IC<IDispatcher> dispatcher)
  {
    this.workManager = workManager;
    this.dispatcher = dispatcher;
    this.lockObject = new();
    this.handlerByHandle = new(SeldavioDocument.DocumentHandleComparer.Instance);
  }

  private readonly IC<IWorkManager> workManager;
  private readonly IC<IDispatcher> dispatcher;
  private readonly object lockObject;
  private readonly Dictionary<SeldavioDocument.DocumentHandle, ClientStatusByHandle> handlerByHandle;

  /// <summary>
  /// Any call for an unknown handle creates a handler and adds it to the work manager, including
  /// calls made after UnregisterAll removed the previous one.
  /// </summary>
  private ClientStatusByHandle GetHandler(SeldavioDocument.DocumentHandle handle)
  {
    lock (lockObject)
    {
      return CollectionUtil.GetOrAdd(
        dictionary: this.handlerByHandle,
        key: handle,
        factory: () =>
        {
          var result = new ClientStatusByHandle(this.dispatcher.Instance);
          this.workManager.Instance.Add(result);
          return result;
        });
    }
  }

  void IClientStatusService.RegisterCallback(IClientStatusCallback callback)
  {
    GetHandler(callback.Handle).RegisterCallback(callback);
  }

  void IClientStatusService.SetProgress(IClientProgress progress)
  {
    GetHandler(progress.Handle).SetProgress(progress);
  }

  void IClientStatusService.SetStatus(IClientStatus status)
  {
    GetHandler(status.Handle).SetStatus(status);
  }

  /// <summary>
  /// Removes the entry under the service lock but disposes it after releasing that lock; Dispose
  /// then takes only the handler's own lock.
  /// </summary>
  public void UnregisterAll(SeldavioDocument.DocumentHandle handle)
  {
    ClientStatusByHandle? toDispose = null;
    lock (lockObject)
    {
      if (handlerByHandle.TryGetValue(handle, out var item))
      {
        toDispose = item;
        handlerByHandle.Remove(handle);
      }
    }

    toDispose?.Dispose();
  }

  /// <summary>
  /// For a handle with no handler yet, GetHandler creates one, removing the callback leaves zero
  /// callbacks, so it is disposed at once and dropped again by UnregisterAll.
  /// </summary>
  void IClientStatusService.UnregisterCallback(IClientStatusCallback callback)
  {
    var handler = GetHandler(callback.Handle);
    handler.UnregisterCallback(callback, disposeIfLast: true);
    if (handler.IsDisposed)
    {
      UnregisterAll(callback.Handle);
    }
  }

  /// <summary>
  /// Holds the callbacks and the progress and status stacks for one handle; every member that
  /// touches this state locks lockObject.
  /// </summary>
  private sealed class ClientStatusByHandle : IWork
  {
    private readonly object lockObject;
    private readonly HashSet<IClientStatusCallback> callbacks;
    private readonly Stack<IClientProgress> progressStack;
    private readonly Stack<IClientStatus> statusStack;
    private readonly IDispatcher dispatcher;

    public ClientStatusByHandle(IDispatcher dispatcher)
    {
      this.lockObject = new();
      this.callbacks = new(InstanceComparer<IClientStatusCallback>.Instance);
      this.progressStack = new();
      this.statusStack = new();
      this.dispatcher = dispatcher;
      this.lastSentStatusByCallback = new(InstanceComparer<IClientStatusCallback>.Instance);
    }

    private readonly Dictionary<IClientStatusCallback, StatusInfo> lastSentStatusByCallback;
    private bool isDisposed;

    WorkThreadHandling IWork.WorkThreadHandling => WorkThreadHandling.STATUS;
    TimeSpan IWork.MinInterval => UPDATE_INTERVAL;
    public bool IsDisposed => this.isDisposed;

    private static readonly TimeSpan UPDATE_INTERVAL = TimeSpan.FromSeconds(0.1);
    private static readonly IEqualityComparer<StatusInfo> comparer = new StatusInfoComparer();

    public void Dispose()
    {
      lock (this.lockObject)
      {
        isDisposed = true;
        lastSentStatusByCallback.Clear();
        callbacks.Clear();
      }
    }

    /// <summary>
    /// Each Execute increments counter and does nothing while it is below 5, so at the 0.1 s
    /// interval updates go out about every 0.5 s. Setting counter to 6 makes the next call proceed
    /// at once, since 7 ≥ 5.
    /// </summary>
    private const int OVER_CLOCK_DIVIDER = 6;
    private const int CLOCK_DIVIDER = 5;
    private int counter;

    public void RegisterCallback(IClientStatusCallback callback)
    {
      lock (this.lockObject)
      {
        this.callbacks.Add(callback);
        counter = OVER_CLOCK_DIVIDER;
      }
    }

    public void SetProgress(IClientProgress progress)
    {
      lock (this.lockObject)
      {
        this.progressStack.Push(progress);

        // causes callbacks to get updated soon as possible
        counter = OVER_CLOCK_DIVIDER;
      }
    }

    public void SetStatus(IClientStatus status)
    {
      lock (this.lockObject)
      {
        this.statusStack.Push(status);

        // causes callbacks to get updated soon as possible
        counter = OVER_CLOCK_DIVIDER;
      }
    }

    public void UnregisterCallback(IClientStatusCallback callback, bool disposeIfLast)
    {
      lock (this.lockObject)
      {
        // Dispose also locks lockObject; the lock is already held here, and C# locks are
        // reentrant, so this does not deadlock.
        callbacks.Remove(callback);
        CollectionUtil.TryRemove(this.lastSentStatusByCallback, callback);
        if (disposeIfLast && callbacks.Count == 0)
        {
          Dispose();
        }
      }
    }

    void IWork.Execute() //? 0.1s
    {
      // only every 5th time
      if (Interlocked.Increment(ref counter) < CLOCK_DIVIDER)
      {
        return;
      }

      var targetsToupdate = new List<IClientStatusCallback>();
      StatusInfo? newStatus = null;
      lock (this.lockObject)
      {
        // Resetting to 0 means calls 1 to 4 return early and the fifth proceeds.
        counter = 0;

        if (isDisposed || this.callbacks.Count == 0)
        {
          return;
        }

        // The snapshot taken before disposed callbacks are removed is the list used for delivery
        // below.
        var resolvedCallbacks = this.callbacks.Where(x => !x.IsDisposed).ToArray();
        if (resolvedCallbacks.Length != this.callbacks.Count)
        {
          this.callbacks.RemoveWhere(x => x.IsDisposed);
        }

        if (this.callbacks.Count == 0)
        {
          return;
        }

        IClientProgress? progress = null;
        // Disposed entries are popped only while they are on top; a live entry stops the loop and
        // anything beneath it stays. While a progress is live, counter stays at 6, so updates go
        // out on every call.
        while (CollectionUtil.TryPeek(this.progressStack, ref progress))
        {
          if (progress.IsDisposed)
          {
            this.progressStack.Pop();
          }
          else
          {
            // switch active to none
            counter = OVER_CLOCK_DIVIDER;
            newStatus = new(progress.Text, progress.GetPercentProgress());
            break;
          }
        }

        if (newStatus == null)
        {
          IClientStatus? status = null;
          while (CollectionUtil.TryPeek(this.statusStack, ref status))
          {
            if (status.IsDisposed)
            {
              this.statusStack.Pop();
            }
            else
            {
              newStatus = new(status.Text, null);
              break;
            }
          }
        }

        // With no live progress or status, callbacks receive an empty text with no percentage.
        newStatus ??= StatusInfo.Empty;
        foreach (var key in resolvedCallbacks)
        {
          // A callback is updated only on its first pass or when the value changed, so an
          // unchanged status is not resent.
          if (!lastSentStatusByCallback.TryGetValue(key, out var lastSentStatus) ||
            !comparer.Equals(lastSentStatus, newStatus))
          {
            lastSentStatusByCallback[key] = newStatus;
            targetsToupdate.Add(key);
          }
        }
      }

      if (targetsToupdate.Count > 0)
      {
        // Callbacks run through the dispatcher after the lock is released, so handler state is not
        // locked while they run.
        this.dispatcher.Invoke(() =>
        {
          foreach (var target in targetsToupdate)
          {
            target.SetStatus(newStatus);
          }
        });
      }
    }

    private sealed record StatusInfo(TString Text, double? PercentProgress) : IClientStatusInfo
    {
      public static readonly StatusInfo Empty = new(Text: TString.Empty, null);
    }

    private sealed class StatusInfoComparer : EqualityComparerBase<StatusInfo>
    {
      protected override bool AreNonNullEqual(StatusInfo x, StatusInfo y)
      {
        // A null percentage is treated as -1, so null and -1 compare equal.
        return x.PercentProgress.GetValueOrDefault(-1) == y.PercentProgress.GetValueOrDefault(-1) &&
          TStringComparer.Ordinal.Equals(x.Text, y.Text);
      }

      protected override int GetNonNullHashCode(StatusInfo obj)
      {
        // The cast truncates the percentage, e.g. 42.7 hashes as 42; values that are equal still
        // hash the same.
        return TStringComparer.Ordinal.GetHashCode(obj.Text) ^
          (int)obj.PercentProgress.GetValueOrDefault(-1);
      }
    }
  }
}
