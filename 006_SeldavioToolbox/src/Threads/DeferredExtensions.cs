/*
 * Adds chaining helpers for deferreds. AddFinal runs one action on either outcome, logging any
 * error first. Follow makes a Deferred complete or fail when another one does, optionally mapping
 * the value.
 */
namespace Seldavio.Toolbox.Threads;

using System;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;

public static class DeferredExtensions
{
    private static readonly ILogger logger = Logger.GetLogger(typeof(DeferredExtensions));

    public static IDeferred<T> AddFinal<T>(this IDeferred<T> deferred, Action? action)
    {
        deferred.AddCallback((_) => { action?.Invoke(); });
        deferred.AddErrback(ex =>
        {
            logger.Error(ex);
            action?.Invoke();
        });
        return deferred;
    }

    /// <summary>
    /// The TryResult overload lets the action tell success from failure, while the plain overload
    /// cannot.
    /// </summary>
    public static IDeferred<T> AddFinal<T>(this IDeferred<T> deferred, Action<ITryResult<T>>? action)
    {
        deferred.AddCallback((z) => { action?.Invoke(TryResult<T>.GetSuccess(z)); });
        deferred.AddErrback(ex =>
        {
            logger.Error(ex);
            action?.Invoke(TryResult<T>.Fail);
        });
        return deferred;
    }

    /// <summary>
    /// The target deferred must not already be complete, or forwarding the result throws from
    /// inside the callback.
    /// </summary>
    public static void Follow<T>(this Deferred<T> deferred, IDeferred<T> deferredToFollow)
    {
        deferredToFollow.AddCallback(x => { deferred.Complete(x); });
        deferredToFollow.AddErrback(ex => { deferred.Error(ex); });
    }

    public static void Follow<T1, T2>(this Deferred<T1> deferred, IDeferred<T2> deferredToFollow, Func<T2, T1> func)
    {
        deferredToFollow.AddCallback(x => { deferred.Complete(func(x)); });
        deferredToFollow.AddErrback(ex => { deferred.Error(ex); });
    }
}
