/*
 * Sets up a single process-wide service container and gives static access to it. Init must be
 * called exactly once: it builds the container from the given assemblies plus every assembly
 * already loaded in the AppDomain, registers the supplied instances, resolves the services, and
 * then starts each IStartup service. Get<T> fails until Init has run. The remaining types are
 * small helpers: a feedback sink that does nothing and two marker attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;

namespace Seldavio.Toolbox.IOC
{
    public static class SeldavioServices
    {
        /// <summary>
        /// Passes the fixed flag true and the assembly list to the base container; nothing else is
        /// added here.
        /// </summary>
        sealed class ObjectContainer : ObjectContainerBase
        {
            public ObjectContainer(IReadOnlyList<Assembly> assemblies) : base(true, assemblies)
            {
            }
        }
        /// <summary>
        /// Stays null until the first Init and is never reset, so Get&lt;T&gt; throws until then.
        /// </summary>
        static ObjectContainer? instance = null;
        static readonly object lockObject = new ();
        static readonly ILogger logger = Logger.GetLogger(typeof(SeldavioServices));
        public static void Init(IReadOnlyList<Assembly> explicitlySoughtAssemblies, IReadOnlyList<object> serviceInstances)
        {
            lock (lockObject)
            {
                // The check is inside the lock, so if two threads call Init at once, the second
                // one throws.
                if (instance != null) throw new Exception("Cannot init more than once");
                // The explicitly given assemblies come first, and Distinct drops loaded assemblies
                // that are already in that list, so each assembly is passed only once.
                instance = new ObjectContainer(
                    explicitlySoughtAssemblies.EnsureList()
                        .Concat(AppDomain.CurrentDomain.GetAssemblies())
                        .Distinct()
                        .EnsureList()
                        );
                // The given instances are registered before GetAllServices and before the startup
                // pass, so they are in the container by then.
                foreach (var instanceToRegister in serviceInstances)
                {
                    instance.RegisterInstance(instanceToRegister);
                }
                instance.GetAllServices();
                // Startups run in ascending StartupOrder. A sequential Start runs on the calling
                // thread while the lock is held, so its exception escapes Init after instance is
                // already set, and a later Init then throws.
                foreach (var startObj in instance.GetAll<IStartup>().OrderBy(x => x.StartupOrder).EnsureList())
                {
                    if(startObj.ThreadingType == StartupThreadingType.Sequential)
                    {
                        startObj.Start();
                    } else
                    {
                        // Non-sequential startups run on the thread pool and are not awaited, so
                        // their order relative to each other and to Init returning is not fixed;
                        // their exceptions are only logged.
                        _ = Task.Run(
                            () =>
                            {
                                try
                                {
                                    startObj.Start();
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("Thrown by " + typeof(IStartup).FullName + " service " + startObj.GetType().FullName + " during Init async", ex);
                                }
                            });
                    }
                }
            }
        }

        [WorkInProgress.RefactorNote(@"Den här (Get<T>() för att hämta vilken registrerad service som helst) var tänkt
                        som en övergångslösning, innan alla delar var ombyggda som tjänster med dependency injection.
                        Men, den används på väldigt många ställen, även i tjänster som har dependency injection.
                        Problemet med den, och det är det enda problemet som jag kan se, är att till skillnad från
                        Dependency-injection-mönstret (som smäller direkt om inte alla efterfrågade tjänster finns)
                        kastar denna exception först när man frågar efter en tjänst som inte finns.")]
        public static T Get<T>() where T : class
        {
            // The message names the requested type, which shows which caller ran before Init.
            if (instance == null) throw new Exception("Not initialized (" + typeof(T).FullName + ")");
            return instance.Get<T>();
        }
    }
    public sealed class VeryTemporaryStartupFeedback : IFeedback
    {
        /// <summary>
        /// Does nothing, so the text and progress passed to it are discarded.
        /// </summary>
        void IFeedback.SetText(string text, int? percentDone)
        {
        }
    }
    /// <summary>
    /// A marker with no members that can only be placed on classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoRegisterAttribute : Attribute
    {
        public AutoRegisterAttribute() { }
    }
    /// <summary>
    /// A marker with no members that can only be placed on interfaces.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class SingletonServiceAttribute : Attribute
    {
        public SingletonServiceAttribute() { }
    }
}
