/*
 * Maps data ids to typed values and back for the document, caching one property container per id.
 * On a read, a fixed value for the id wins; otherwise a container resolved or created for the id's
 * type supplies the value. On a write, fixed ids are skipped, each container turns its value into
 * data values, and the whole batch goes to the data source in one call. The constructor registers
 * the mapper with the data source so change notifications come back as events, and the persistence
 * members pass straight through to that same source.
 */
#region Using Directives

using Seldavio.Data;
using Seldavio.Data.Contract;
using Seldavio.Data.Impl;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Threads;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Seldavio.Document.Model.FileFormat
{
  /// <summary>
  /// mappes datastructures to
  /// <see cref="Seldavio.Document.Model.SeldavioDocument.ISeldavioDocument"/>
  /// </summary>
  public sealed class RootMapper : DataValueMapperBase, IDataValueMapperEx, IDataChangedCallback
  {
    #region Private Fields

    public readonly IQueueableDataValueSource dataSource;

    private readonly IDispatcher dispatcher;

    private readonly IImmutableDataManager immutableDataManager;

    /// <summary>
    /// The cache is keyed by id only, so the first type requested for an id decides the container
    /// kind, and later requests with another type get that cached container.
    /// </summary>
    private readonly Dictionary<DataId, ICPropertyContainer> containersByName = new Dictionary<DataId, ICPropertyContainer>(DataIdComparer.Instance);

    private readonly object lockObject = new object();

    private readonly IReadOnlyDictionary<DataId, object> fixedValues;

    private readonly IBinaryCache binaryCache;

    #endregion

    #region Constructor

    public RootMapper(IQueueableDataValueSource dataSource, IImmutableDataManager immutableDataManager, IDispatcher dispatcher, IBinaryCache binaryCache, IReadOnlyDictionary<DataId, object> fixedValues) : base()
    {
      this.dataSource = dataSource;
      this.immutableDataManager = immutableDataManager;
      this.dispatcher = dispatcher;
      this.binaryCache = binaryCache;
      this.fixedValues = fixedValues;
      dataSource.RegisterCallback(this);
    }

    #endregion

    #region IDataValueMapperEx implementation

    IImmutableDataManager IDataValueMapperEx.ImmutableDataManager
    {
      get
      {
        return this.immutableDataManager;
      }
    }

    IReadOnlyList<DataId> IDataValueMapperEx.GetChildren(DataId dataId)
    {
      return this.dataSource.GetChildren(dataId);
    }

    #endregion

    #region Private Methods

    private ICPropertyContainer ResolveContainer(DataId dataId, Type type)
    {
      // The lock makes lookup and creation one step, so concurrent callers share a single
      // container per id.
      lock (this.lockObject)
      {
        return this.containersByName.GetOrAdd(dataId, () => CreateContainer(dataId, type));
      }
    }

    private ICPropertyContainer GetCollectionContainer(DataId dataId, Type type, bool isreadonly)
    {
      // Defaults come from the attributes on the element type and are re-keyed from strings to
      // data ids.
      var container = new CeCollectionContainerConstructorArguments(dataId, this.dispatcher, this, isreadonly, this.binaryCache, ((IReadOnlyDictionary<string, object>)PropertyDefaultValueHelper.GetDefaultsFromAttribute(type)).ToDictionary(x => DataId.Create(x.Key), x => x.Value, DataIdComparer.Instance));
      return ReflectionUtil.Create(typeof(CeCollectionContainer<>).MakeGenericType(new[] { type }), container) as ICPropertyContainer;
    }

    private ICPropertyContainer CreateContainer(DataId dataId, Type type)
    {
      // The checks run in order: observable collections get writable collection containers,
      // read-only lists get read-only ones, other interfaces get reference containers, and any
      // other type gets a plain value container.
      if (ReflectionUtil.IsGenericTypeOf(type, typeof(IObservableCollection<>)))
      {
        return GetCollectionContainer(dataId, type.GetGenericArguments()[0], false);
      }

      if (ReflectionUtil.IsGenericTypeOf(type, typeof(IReadOnlyList<>)))
      {
        return GetCollectionContainer(dataId, type.GetGenericArguments()[0], true);
      }

      if (type.IsInterface)
      {
        return (ICPropertyContainer)typeof(ReferenceContainer<>)
        .MakeGenericType(new[] { type })
        .GetConstructor(new[] { typeof(DataId), typeof(IDataValueMapperEx), typeof(IDispatcher), typeof(IBinaryCache) })
        .Invoke(new object[] { dataId, this, this.dispatcher, this.binaryCache });
      }

      // Value containers read through the data source directly, not through this mapper's fixed
      // values.
      return new ValuePropertyContainer(dataId, type, this.dataSource);
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Holds one property-access object for interface T, bound to a sub-path mapper rooted at the
    /// id with attribute defaults layered on. It always reports that a value exists and rejects
    /// writes by throwing.
    /// </summary>
    private sealed class ReferenceContainer<T> : ICPropertyContainer
    {
      private readonly T instance;

      public ReferenceContainer(DataId dataId, IDataValueMapperEx parent, IDispatcher dispatcher, IBinaryCache binaryCache)
      {
        // On this root mapper the full path equals the id itself, so the sub-path starts at the
        // id.
        var dataMapper = new SubPathDataValueMapperEx(parent, dataId, parent.GetFullDataPath(dataId));
        var decoratedMapper = PropertyDefaultValueHelper.IncludeDefaultValues<T>(dataMapper);
        this.instance = TypeFactory.GetPropertyAccessInstance<T>(decoratedMapper, dispatcher, binaryCache);
      }

      object ICPropertyContainer.Get(out bool valueExist)
      {
        valueExist = true;
        return instance;
      }

      IReadOnlyList<DataValue> ICPropertyContainer.GetSetters(object value)
      {
        throw new Exception("Cannot set value to reference type");
      }
    }

    /// <summary>
    /// Reads and writes a single value at its id through the data source, using the type given at
    /// creation.
    /// </summary>
    private sealed class ValuePropertyContainer : ICPropertyContainer
    {
      private DataId dataId;

      private Type type;

      private IDataValueMapper dataSource;

      public ValuePropertyContainer(DataId dataId, Type type, IDataValueMapper dataSource)
      {
        this.dataId = dataId;
        this.type = type;
        this.dataSource = dataSource;
      }

      object ICPropertyContainer.Get(out bool valueExist)
      {
        return this.dataSource.GetUntyped(this.dataId, this.type, out valueExist);
      }

      IReadOnlyList<DataValue> ICPropertyContainer.GetSetters(object value)
      {
        // A write produces exactly one data value, for this container's id.
        return new DataValue(this.dataId, this.type, value).ToSingleElementArray();
      }
    }

    protected override bool TryGetValue(DataId dataId, Type type, out object value)
    {
      // A fixed value is returned without creating or caching a container.
      if (this.fixedValues.TryGetValue(dataId, out object fixedValue))
      {
        value = fixedValue;
        return true;
      }

      var container = ResolveContainer(dataId, type);
      value = container.Get(out var valueExist);
      return valueExist;
    }

    /// <remarks>The root mapper dataId is always the full path</remarks>
    public override DataId GetFullDataPath(DataId dataId)
    {
      return dataId;
    }

    protected override void SetValue(IReadOnlyList<DataValue> values)
    {
      var queue = new List<DataValue>(values.Count);

      // Values for fixed ids are dropped without notice, so fixed values cannot be changed through
      // this mapper.
      foreach (var value in values.Where(x => !this.fixedValues.ContainsKey(x.Id)))
      {
        var container = ResolveContainer(value.Id, value.Type);
        queue.AddRange(container.GetSetters(value.Value));
      }

      // All setters reach the data source in a single call, which happens even when the queue is
      // empty.
      this.dataSource.SetUntyped(queue);
    }

    void IDataChangedCallback.DataChanged(IDataChangeArgument arguments)
    {
      // Changes reported by the data source are raised again as this mapper's own events.
      this.SendEvent(arguments);
    }

    #endregion

    #region IDataPersistencePipe implementation

    /// <summary>
    /// These persistence members hold no state of their own and delegate to the data source.
    /// </summary>
    public int PendingChangesCount
    {
      get
      {
        return this.dataSource.PendingChangesCount;
      }
    }

    public void Commit()
    {
      this.dataSource.Commit();
    }

    public void RegisterCallback(IManualPersistenceQueueChangeCallback callback)
    {
      this.dataSource.RegisterCallback(callback);
    }

    public void UnregisterCallback(IManualPersistenceQueueChangeCallback callback)
    {
      this.dataSource.UnregisterCallback(callback);
    }

    public PersistenceModeEnum PersistenceMode
    {
      get
      {
        return dataSource.PersistenceMode;
      }
    }

    #endregion
  }
}
