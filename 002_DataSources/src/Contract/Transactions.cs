using System;
using System.Collections.Generic;
using Seldavio.Toolbox;

namespace Seldavio.Data.Contract;

public enum DataTransactionAdapterStatus
{
    Online,
    Offline,
    OfflineHistory,
    OfflineReadOnly,
    ProblemSavingFile,
}

public sealed record AdapterStatusInformation(DataTransactionAdapterStatus Status, TString Description, bool IsRecoverable);

/// <summary>One stored change set of a document: who made it, when, and the values it changed.</summary>
public interface IDataTransaction
{
    /// <summary>
    /// DeltaFileContainer numbers transactions in file order from 0.
    /// </summary>
    int Index { get; }

    string User { get; }

    DateTime DateAndTime { get; }

    /// <summary>
    /// In DeltaFileContainer each change holds the previous value at its path, null when the path
    /// is first set.
    /// </summary>
    IReadOnlyList<IDataValueDelta> Changes { get; }
}

public interface IDataTransactionAdapterDataCallback
{
    void NewTransactions(IReadOnlyList<IDataTransaction> dataTransactions);
}

public interface IDataTransactionAdapterStatusCallback
{
    void AdapeterStatusChanged(AdapterStatusInformation info);

    void PersistedData(ISet<DataId> dataIds);
}

/// <summary>Writes the changes of a document to where it is stored.</summary>
public interface IDataTransactionAdapter : IDisposable
{
    bool IsDisposed { get; }

    void Append(IReadOnlyList<DataValue> values);

    OperationResult Flush();

    void RegisterDataCallback(IDataTransactionAdapterDataCallback callback);

    void RegisterStatusCallback(IDataTransactionAdapterStatusCallback callback);
}

public interface IDocumentHistory
{
    /// <summary>Gets the last <paramref name="count"/> transactions, the latest first.</summary>
    IReadOnlyList<IDataTransaction> GetLast(int count);

    /// <summary>Gets a document file (as bytes) holding the state right after the transaction with the given index.</summary>
    byte[] ExportPointInTimeState(int index);
}
