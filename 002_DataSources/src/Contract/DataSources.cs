using System.Collections.Generic;
using Seldavio.Toolbox;

namespace Seldavio.Data.Contract;

/// <summary>A data value mapper that knows the paths below a path and the values it persists.</summary>
public interface IDataValueSource : IDataValueMapper
{
    IReadOnlyList<DataId> GetChildren(DataId dataId);

    IReadOnlyList<DataValue> GetAllPersistedValues();

    bool IsHandledValue(DataId dataId);
}

/// <summary>How changes of a document reach its file.</summary>
public enum PersistenceModeEnum
{
    /// <summary>Each change is written to the file when it is made.</summary>
    PersistChangeImmediatly,

    /// <summary>Changes wait in a queue until the user saves (commit and flush).</summary>
    Manual,

    /// <summary>The document lives in memory only.</summary>
    Memory,
}

public interface IManualPersistenceQueueChangeCallback
{
    void ManualPersistenceQueueChanged(int queueCount);
}

/// <summary>A data source whose changes can wait in a queue before they go to the inner source.</summary>
public interface IQueueableDataValueSource : IDataValueSource
{
    int PendingChangesCount { get; }

    PersistenceModeEnum PersistenceMode { get; }

    void Commit();

    IReadOnlyList<DataValue> DequeueAll();

    void RegisterCallback(IManualPersistenceQueueChangeCallback callback);

    void UnregisterCallback(IManualPersistenceQueueChangeCallback callback);
}

public interface IDataValueMapperEx : IDataValueMapper
{
    IImmutableDataManager ImmutableDataManager { get; }

    /// <summary>
    /// Same signature as IDataValueSource.GetChildren, so a class implementing both serves both
    /// with one method.
    /// </summary>
    IReadOnlyList<DataId> GetChildren(DataId dataId);
}

/// <summary>A property of a mapped object: reads its value and turns a new value into the values to set.</summary>
public interface ICPropertyContainer
{
    /// <summary>
    /// Read valueExist before trusting the result; the returned object alone does not say whether a
    /// value exists.
    /// </summary>
    object Get(out bool valueExist);

    IReadOnlyList<DataValue> GetSetters(object value);
}

public interface IUndoHandler
{
    int UndoStackCount { get; }

    int RedoStackCount { get; }

    /// <summary>
    /// The out list is declared nullable, so callers check it before use.
    /// </summary>
    bool Undo(out IReadOnlyList<DataValue>? restoredValues);

    /// <summary>
    /// As for Undo, the out list may be null.
    /// </summary>
    bool Redo(out IReadOnlyList<DataValue>? redoneValues);

    ITryResult<TString> GetUndoText();

    ITryResult<TString> GetRedoText();
}
