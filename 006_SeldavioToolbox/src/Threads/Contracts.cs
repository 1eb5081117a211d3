using System;

namespace Seldavio.Toolbox.Threads
{
    /// <summary>Runs an action on the thread that owns the UI (or the caller's own, where there is none).</summary>
    public interface IDispatcher
    {
        void Invoke(Action action);
    }

    public interface IDispatcherExceptionHandler
    {
        /// <summary>
        /// Receives the action that threw together with its exception.
        /// </summary>
        void HandleException(Action failingAction, Exception exception);
    }

    /// <summary>
    /// AddCallback and AddErrback return the same instance so registrations can be chained.
    /// </summary>
    public interface IDeferred<T>
    {
        IDeferred<T> AddCallback(Action<T> callback);
        IDeferred<T> AddErrback(Action<Exception> errback);
    }

    /// <summary>
    /// Shared by IWork and IBackgroundService; BackgroundWork only tests a service's value for
    /// In_UI_thread.
    /// </summary>
    public enum WorkThreadHandling
    {
        SingleThread,
        DedicatedThread,
        Lockable,
        Immediate,
        In_UI_thread,
        STATUS,
    }

    public interface IWork
    {
        bool IsDisposed { get; }
        TimeSpan MinInterval { get; }
        WorkThreadHandling WorkThreadHandling { get; }
        void Execute();
    }

    public interface IWorkManager
    {
        void Add(IWork work);
    }

    /// <summary>A service that works in the background: initialised once, then executed every <see cref="Interval"/>.</summary>
    public interface IBackgroundService
    {
        WorkThreadHandling ThreadHandling { get; }
        TimeSpan Interval { get; }
        void InitBackgroundService();
        void ExecuteBackgroundService();
    }
}
