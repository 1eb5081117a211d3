/*
 * Runs work on thread-pool tasks at a chosen thread priority and routes results or exceptions to
 * callbacks or the logger. Do and DoWithDelay do nothing once ProcessMonitor reports exit.
 * FireAndForget always runs and swallows exceptions into the log. DoWithTimeout polls a task until
 * a deadline. RetryWithBackoff reruns an operation on the calling thread, doubling the delay
 * between attempts.
 */
namespace Seldavio.Toolbox.Threads;

using System;
using System.Threading;
using System.Threading.Tasks;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;

public static class Async
{
    private static readonly ILogger logger = Logger.GetLogger(typeof(Async));
    
    
    public static void Do<T>(Func<T> work, Action<T> callback,
        Action<Exception>? errback = null,
        ThreadPriority priority = ThreadPriority.Normal
    )
    {
        void InternalErrback(Exception ex)
        {
            if (errback == null)
            {
                logger.Error(ex);
            }
            else
            {
                errback(ex);
            }
        }
        
        // After process exit neither callback nor errback is called, so a caller waiting on either
        // never hears back.
        if (ProcessMonitor.HasExit)
            return;
        // Start the task
        Task.Run(() =>
        {
            Thread.CurrentThread.Priority = priority;
            return work();
        }).ContinueWith(res =>
        {
            // The continuation runs whether work succeeded or threw. A failure arrives as an
            // AggregateException that wraps the original exception.
            if (res.Exception != null)
            {
                InternalErrback(res.Exception);
            }
            else
            {
                callback(res.Result);
            }
        });
    }
    
    public static void DoWithDelay(int millisecondsTimeout, Action action, ThreadPriority priority = ThreadPriority.Normal
    )
    {
        if (ProcessMonitor.HasExit)
            return;
        FireAndForget(() =>
        {
            // The delay occupies a pool thread for its whole length instead of using a timer.
            Thread.Sleep(millisecondsTimeout);
            action();
        }, priority);
    }
    
    public static void FireAndForget(Action? action,
        ThreadPriority priority = ThreadPriority.Normal)
    {
        Task.Run(() =>
        {
            try
            {
                Thread.CurrentThread.Priority = priority;
                action?.Invoke();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        });
    }
       
    /// <summary>
    /// Use for tests only
    /// </summary>
    public static ITryResult<T> DoWithTimeout<T>(Func<T> work, TimeSpan timeout)
    {
        // don't use in production
        // because if then result is not returned before the timeout
        // we would have to continue to wait for the result.
        // so if some how we did go into production, the thread would not exit
        var now = DateTime.Now.Add(timeout);
        // Polls every millisecond. On timeout the task is left running and its result is
        // discarded.
        var t = Task.Run(work);
        while (DateTime.Now < now && !t.IsCompleted)
        {
            Thread.Sleep(1);
        }
        
        if (t.IsCompleted)
        {
            if (t.IsFaulted)
            {
                if (t.Exception != null)
                {
                    logger.Error(t.Exception);
                }
            }
            else
            {
                return TryResult<T>.GetSuccess(t.Result);
            }
        }
        // Returned both on timeout and when work threw. The fault case is only logged, so callers
        // cannot tell the two apart.
        return TryResult<T>.Fail;
    }
    
    /// <summary>
    /// With the defaults, four failures sleep 5, 10, 20 and 40 seconds, about 75 s in all. That
    /// stays inside the 100 s limit, so the fifth failure throws "Failed after 5 attempts".
    /// </summary>
    public static void RetryWithBackoff(Action operation, int maxRetries = 5, int timeoutMs = 100000, int delayMs = 5000)
    {
        var endTime = DateTime.Now.AddMilliseconds(timeoutMs);
        
        for (int attempt = 1; attempt <= maxRetries; attempt++)
        {
            try
            {
                logger.Info($"Attempt {attempt} with delay {delayMs}ms");
                operation();
                return; // Success! Return immediately
            }
            catch (Exception ex)
            {
                if (attempt == maxRetries)
                    throw new Exception($"Failed after {maxRetries} attempts", ex);
                    
                logger.Error($"Attempt {attempt} failed: {ex.Message}");
                
                // Gives up before sleeping if the next delay would pass the deadline. The deadline
                // is not checked while the operation itself is running.
                if (DateTime.Now.AddMilliseconds(delayMs) > endTime)
                {
                    throw new TimeoutException($"Operation timed out after {timeoutMs}ms");
                }

                Thread.Sleep(delayMs);
                delayMs *= 2;  // Exponential backoff
            }
        }
        // Reached only when maxRetries is below 1, since every loop pass either returns or throws
        // on its last attempt.
        throw new Exception("Unexpected execution path");
    }
}
