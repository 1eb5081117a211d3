using Seldavio.Toolbox;

namespace Seldavio.Services;

/// <summary>
/// Meta-information about the user.
/// </summary>
public interface IUserMetaService
{
    string GetCurrentUsername();
}

/// <summary>
/// Variables stored per user and host (window positions, last print settings, ...).
/// </summary>
public interface IUserHostVariableService
{
    ITryResult<string> Get(string key);

    void Set(string key, string value);
}

/// <summary>
/// Runs an operation until it no longer asks a question: each question it returns is put to the user and the
/// operation is run again with the answers given so far.
/// </summary>
public interface IQueryService
{
    /// <summary>
    /// Each run receives every answer collected so far, so the operation has to be safe to re-run
    /// from the start.
    /// </summary>
    Toolbox.Threads.IDeferred<OperationResult<T>> TryCompleteOperation<T>(Func<IAnswerCollection, OperationResult<T>> operation);
}
