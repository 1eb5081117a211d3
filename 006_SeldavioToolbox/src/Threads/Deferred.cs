/*
 * Holds one result, a value or an exception, that is set exactly once. It runs callbacks or
 * errbacks registered before or after that moment. The lock guards both the result and the pending
 * lists. A callback added after completion runs at once on the caller's thread while the lock is
 * held. The Func constructor hands work to Async.Do and completes itself from its callback or
 * errback.
 */
namespace Seldavio.Toolbox.Threads;

using System;
using System.Collections.Generic;
using Seldavio.Toolbox.Logging;

/// <summary>
/// A set of tools for async callbacks
/// </summary>
public sealed class Deferred<T> : IDeferred<T>
{
    private sealed record ResultContainer(bool Success, T? Value, Exception? Exception);

    private ResultContainer? result;
    private readonly object lockObject = new();
    private readonly List<Action<T>> callbacks = new();
    private readonly List<Action<Exception>> errbacks = new();
    private static readonly ILogger logger = Logger.GetLogger<Deferred<T>>();

    public Deferred()
    {
    }

    /// <summary>
    /// If the process has already exited, Async.Do drops the work, and this deferred never
    /// completes.
    /// </summary>
    public Deferred(Func<T> work)
    {
        Async.Do(work, res =>
        {
            Complete(res);
        }, ex =>
        {
            Error(ex);
        });
    }

    public Deferred(T value)
    {
        result = new ResultContainer(true, value, null);
    }

    private static void DoWithListAndClear<TElement>(List<TElement> list, Action<TElement> action)
    {
        // Copying first lets a callback register further callbacks without changing the list being
        // enumerated. One callback that throws is logged and does not stop the rest.
        var pending = list.ToArray();
        list.Clear();
        foreach (var callback in pending)
        {
            try
            {
                action(callback);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        list.Clear();
    }

    private void FlushIfCompleted()
    {
        lock (lockObject)
        {
            if (result == null) return;
            if (result.Success)
            {
                // On success only callbacks run. Errbacks are not invoked and stay in their list.
                DoWithListAndClear(callbacks, c => { c?.Invoke(result.Value); });
            }
            else
            {
                DoWithListAndClear(errbacks, c => { c?.Invoke(result.Exception); });
            }
        }
    }

    public bool IsCompleted => result != null;

    private void RegisterResult(ResultContainer resultToSet)
    {
        lock (lockObject)
        {
            // A second Complete or Error throws, and the first result is kept.
            if (result != null)
            {
                throw new Exception("Cannot complete more than once");
            }

            result = resultToSet;
            // The lock is re-entrant, so calling FlushIfCompleted while already holding it does
            // not block.
            FlushIfCompleted();
        }
    }

    public void Complete(T value)
    {
        RegisterResult(new ResultContainer(true, value, null));
    }

    public void Error(Exception ex)
    {
        RegisterResult(new ResultContainer(false, default, ex));
    }

    public IDeferred<T> AddCallback(Action<T> callback)
    {
        lock (lockObject)
        {
            callbacks.Add(callback);
            FlushIfCompleted();
        }

        return this;
    }

    public IDeferred<T> AddErrback(Action<Exception> errback)
    {
        lock (lockObject)
        {
            errbacks.Add(errback);
            FlushIfCompleted();
        }

        return this;
    }
}
