using System;

namespace Seldavio.Toolbox.Logging
{
    /// <summary>
    /// Declared in ascending severity. FileLogTarget flushes Warning and higher levels immediately.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Exception,
        Fatal,
    }

    public interface ILogger
    {
        void Append(LogLevel level, string? msg, Exception? ex = null);
    }

    public interface ILogTarget
    {
        bool IsDisposed { get; }
        LogLevel MinLevel { get; }
        void Append(LogLevel level, DateTime eventTime, string source, string msg, string? body);
    }
}
