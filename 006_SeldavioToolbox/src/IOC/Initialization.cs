/*
 * Builds a small dependency-injection container that maps each interface a service class
 * implements to one or more service holders, and creates services on first request. Registration
 * comes from explicit Register calls or, when the constructor is asked to, from scanning
 * assemblies for AutoRegisterAttribute classes. Construction goes through Construct, which
 * resolves each constructor argument from the same maps: directly, as a late IC<T> lookup, or as a
 * late list. A derived container calls Start once to build every service. After that, any further
 * registration throws.
 */
namespace Seldavio.Toolbox.IOC;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;

public abstract class ObjectContainerBase : IObjectContainer
{
    private bool started;
    /// <summary>
    /// Keyed by interface type only, never by the concrete class. A class that implements three
    /// interfaces appears in three lists, all sharing the same holder.
    /// </summary>
    private readonly Dictionary<Type, List<IServiceContainer>> services = new();
    /// <summary>
    /// Caches one IC&lt;T&gt; lookup per interface. Each lookup is bound to whichever holder was
    /// first in the list when it was created.
    /// </summary>
    private readonly Dictionary<Type, object> lazyServices = new();
    /// <summary>
    /// Caches one LateList per element type, so every constructor asking for IReadOnlyList&lt;X&gt;
    /// gets the same list object.
    /// </summary>
    private readonly Dictionary<Type, object> lists = new();

    private readonly Dictionary<Type, IDC> dynamicContainers = new();
    
    
    // VERY temporary startup feedback until container is loaded and we get the real deal.
    private readonly IFeedback startupFeedback = new VeryTemporaryStartupFeedback();

    /// <summary>
    /// Passing false skips scanning, so services must then be registered by hand before Start.
    /// </summary>
    protected ObjectContainerBase(bool resolveAutoRegister, IReadOnlyList<Assembly>? assemblies = null)
    {
        if (!resolveAutoRegister)
        {
            return;
        }

        var sw = Stopwatch.StartNew();
        var antal = 0;
        logger.Debug("Will auto resolve services using AutoRegisterAttribute");

        // The derived container's own assembly is always scanned, and Distinct keeps it from being
        // scanned twice if the caller also passed it.
        foreach (var assembly in assemblies.EnsureList().Append(GetType().Assembly).Distinct(InstanceComparer<Assembly>.Instance)
                     .ToList())
        {
            logger.Debug("Searching for services in " + assembly.FullName);
            foreach (var typeInAssembly in assembly.GetTypes().Where(x => x.IsClass))
            {
                if (typeInAssembly.GetCustomAttribute<AutoRegisterAttribute>() == null)
                {
                    continue;
                }

                logger.Debug("Will register service type " + typeInAssembly.FullName);
                antal++;
                Register(typeInAssembly);
            }
        }

        sw.Stop();
        logger.Debug($"{antal} services registered in {Math.Round(sw.Elapsed.TotalSeconds, 2)} seconds");
    }

    /// <summary>
    /// Runtime-type counterpart of Register&lt;T&gt;(): it builds a
    /// LazyServiceContainer&lt;type&gt; by reflection, so the service is still constructed lazily.
    /// </summary>
    public void Register(Type type)
    {
        var lazyContainer =
            (IServiceContainer)ReflectionUtil.Create<ObjectContainerBase>(
                genericLazyContainerType.MakeGenericType(type), this);

        Register(lazyContainer);
    }

    /// <summary>
    /// Called only from a holder's Lazy, so a service is built on its first GetInstance. Its
    /// arguments are resolved recursively at that moment.
    /// </summary>
    private T Construct<T>() where T : class
    {
        var ctrs = typeof(T).GetConstructors();
        // GetConstructors returns public instance constructors only, so a class with a private
        // constructor plus one public one passes this check.
        if (ctrs.Length != 1)
        {
            throw new Exception(
                $"Service {typeof(T).FullName} must have exactly one public constructor");
        }

        var ctr = ctrs[0];
        var args = new List<object>();
        foreach (var param in ctr.GetParameters())
        {
            if (!param.ParameterType.IsInterface)
            {
                throw new Exception(
                    $"Service {typeof(T).FullName} must only take interface types as constructor arguments ({param.ParameterType.FullName} is not valid)");
            }

            // IC<X> and IReadOnlyList<X> hand over objects that look up X only when used. That
            // lets two services refer to each other, which a direct Get cycle would not allow
            // because it would re-enter the same Lazy.
            if (ReflectionUtil.IsGenericTypeOf(param.ParameterType, typeof(IC<>)))
            {
                args.Add(GetContainer(param.ParameterType.GetGenericArguments()[0]));
            }
            else if (ReflectionUtil.IsGenericTypeOf(param.ParameterType, typeof(IReadOnlyList<>)))
            {
                args.Add(GetList(param.ParameterType.GetGenericArguments()[0]));
            }
            else
            {
                // Direct interface arguments are constructed right away, using the first
                // registered service for that interface.
                args.Add(Get(param.ParameterType));
            }
        }

        return (T)ctr.Invoke(args.ToArray());
    }

    public IReadOnlyList<T> GetAll<T>() where T : class
    {
        // Every registered service for T is constructed here, not only the first.
        if (services.TryGetValue(typeof(T), out var obj))
            return obj.Select(x => x.GetInstance() as T).EnsureList();
        return EmptyList<T>.Value;
    }

    public IReadOnlyList<object> GetAllServices()
    {
        // A holder registered under several interfaces appears in several lists, so Distinct
        // reduces the result to one entry per instance.
        return services.Values.SelectMany(x => x.Select(z => z.GetInstance()))
            .Distinct(InstanceComparer<object>.Instance).EnsureList();
    }

    private object GetList(Type type)
    {
        // The LateList reads the service map only when first used, not when it is handed to a
        // constructor.
        return lists.GetOrAdd(type,
            () => ReflectionUtil.Create<ObjectContainerBase>(typeof(LateList<>).MakeGenericType(type), this));
    }

    private object Get(Type type)
    {
        // When several services implement the interface, the earliest registration wins. Later
        // ones are reachable only through GetAll or a list.
        if (services.TryGetValue(type, out var listOfServicesRegisteredForType) && listOfServicesRegisteredForType.Count > 0)
            return listOfServicesRegisteredForType[0].GetInstance();
        throw new Exception($"Cannot resolve type {type.FullName}");
    }

    public T Get<T>() where T : class
    {
        return (T)Get(typeof(T));
    }

    private object GetContainer(Type genericType)
    {
        // Throws when nothing is registered yet for the type, so an IC<X> argument still needs X
        // registered before the dependent service is built.
        return lazyServices.GetOrAdd(genericType, () =>
        {
            if (services.TryGetValue(genericType, out var listOfServicesRegisteredForType) && listOfServicesRegisteredForType.Count > 0)
                return CreateLateLookup(genericType, listOfServicesRegisteredForType[0]);
            throw new Exception($"Cannot resolve type {genericType.FullName}");
        });
    }

    public IC<T> GetContainer<T>() where T : class
    {
        return (IC<T>)GetContainer(typeof(T));
    }

    public void Register<T>()
        where T : class
    {
        Register(new LazyServiceContainer<T>(this));
    }

    public void RegisterInstance(object value)
    {
        Register(new InstanceContainer(this, value));
    }

    /// <summary>
    /// Forcing GetAllServices makes every service build now, so a construction error surfaces at
    /// start and not on first use.
    /// </summary>
    protected void Start()
    {
        if (started) throw new Exception("Can only start once");
        started = true;
        GetAllServices();
    }

    private void Register(IServiceContainer container)
    {
        if (started)
            throw new Exception("Container is started");
        // GetInterfaces also returns inherited interfaces, so a service is registered under every
        // interface up its hierarchy. A class with no interfaces is not registered under any key.
        foreach (var serviceType in container.Type.GetInterfaces())
        {
            // An interface marked SingletonServiceAttribute accepts one registration. A second
            // class implementing it throws here, even when the first came from auto-registration.
            if (serviceType.GetCustomAttribute<SingletonServiceAttribute>() != null && services.TryGetValue(serviceType, out _))
            {
                throw new Exception(
                    $"The service interface {serviceType.FullName} is tagged with the SingletonServiceAttribute (attribute). However, another service is already registered."
                );
            }
            // Any dynamic container kept for this interface is reset before the new holder is
            // appended to the list.
            if (dynamicContainers.TryGetValue(serviceType, out var dc)) dc.Reset();
            
            services.AddToList(serviceType, container);
        }
    }

    private static object CreateLateLookup(Type type, IServiceContainer serviceContainer)
    {
        return ReflectionUtil.Create<IServiceContainer>(typeof(LateLookup<>).MakeGenericType(type), serviceContainer);
    }

    private interface IDC
    {
        void Reset();
    }

    private static readonly ILogger logger = Logger.GetLogger<ObjectContainerBase>();

    private static readonly Type genericLazyContainerType = typeof(LazyServiceContainer<>);

    private interface IServiceContainer
    {
        Type Type { get; }
        object GetInstance();
    }

    private sealed class LazyServiceContainer<T> : IServiceContainer where T : class
    {
        private readonly Lazy<T> instance;
        public Type Type { get; } = typeof(T);

        public LazyServiceContainer(ObjectContainerBase parent)
        {
            // Lazy<T> in its default thread-safe mode builds the service once even when several
            // threads ask at the same time.
            instance = new Lazy<T>(() => parent.Construct<T>());
        }

        public T Instance => (T)GetInstance();

        public object GetInstance()
        {
            return instance.Value;
        }
    }

    private sealed class InstanceContainer : IServiceContainer
    {
        private readonly ObjectContainerBase parent;
        private readonly object value;

        public InstanceContainer(ObjectContainerBase parent, object value)
        {
            this.parent = parent;
            this.value = value;
        }

        /// <summary>
        /// Uses the value's runtime type, so a registered instance is exposed under every interface
        /// its concrete class implements.
        /// </summary>
        public Type Type => value.GetType();

        public object GetInstance()
        {
            return value;
        }
    }

    private sealed class LateList<T> : IReadOnlyList<T>
    {
        private readonly Lazy<IReadOnlyList<T>> arr;
        private readonly Type type;

        public LateList(ObjectContainerBase parent)
        {
            type = typeof(T);
            // The array is taken on first access, so later registrations for T do not appear in a
            // list that has already been read.
            arr = new Lazy<IReadOnlyList<T>>(() =>
                (parent.services.TryGetValue(typeof(T), out var services) ? services : EmptyList<IServiceContainer>.Value)
                .Select(x => (T)x.GetInstance()).ToArray());
        }

        public T this[int index] => arr.Value[index];

        public int Count => arr.Value.Count;

        public IEnumerator<T> GetEnumerator()
        {
            return arr.Value.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    private sealed class LateLookup<T> : IC<T>
    {
        private readonly IServiceContainer serviceContainer;

        public LateLookup(IServiceContainer serviceContainer)
        {
            this.serviceContainer = serviceContainer;
        }

        /// <summary>
        /// Each read goes through the holder, which returns the same lazily built instance every
        /// time.
        /// </summary>
        T IC<T>.Instance => (T)serviceContainer.GetInstance();
    }

    public void Dispose()
    {
        // Only the lookup maps are emptied. The service objects themselves are not disposed here.
        services.Clear();
        lazyServices.Clear();
        lists.Clear();
    }
}
