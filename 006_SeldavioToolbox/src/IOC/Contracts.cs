using System;

namespace Seldavio.Toolbox.IOC
{
    /// <summary>A late lookup of a service: the instance is made when first asked for.</summary>
    public interface IC<out T>
    {
        T Instance { get; }
    }

    public interface IObjectContainer : IDisposable
    {
        IC<T> GetContainer<T>() where T : class;
    }

    public interface IFeedback
    {
        void SetText(string text, int? percentDone = null);
    }

    public interface IProvider
    {
        string ProviderId { get; }
    }

    /// <summary>
    /// Sequential services start one at a time on the thread calling Init; Startup services start
    /// on pool tasks and their exceptions are only logged.
    /// </summary>
    public enum StartupThreadingType
    {
        Sequential,
        Startup,
    }

    /// <summary>Services that are started, by <see cref="StartupOrder"/>, once the container is loaded.</summary>
    public interface IStartup
    {
        StartupThreadingType ThreadingType { get; }
        int StartupOrder { get; }
        void Start();
    }
}
