/*
 * Adapts simple resolve methods to the try-result contract of metadata resolver providers: a
 * subclass says which data ids it handles and builds their metadata, and the explicit interface
 * methods return failure for any other id.
 */
using Seldavio.Toolbox;

namespace Seldavio.Data.Meta;

public abstract class DataMetaResolverProviderBase : IDataMetaResolverProvider
{
    public abstract int SortOrder { get; }

    protected abstract bool IsHandledData(DataId dataId);

    protected abstract IDataDeltaMetadata ResolveDelta(DataId dataid, object? previous, object? next);

    protected abstract IDataMetadata ResolveMeta(DataId dataid);

    ITryResult<IDataDeltaMetadata> IDataMetaResolverProvider.ResolveDelta(DataId dataid, object? previous, object? next)
    {
        // A null or empty id fails here before the subclass is asked; ResolveMeta below lacks this
        // check, so IsHandledData may receive empty ids.
        return !dataid.IsNullOrEmpty() && this.IsHandledData(dataid) ? TryResult<IDataDeltaMetadata>.GetSuccess(this.ResolveDelta(dataid, previous, next)) : TryResult<IDataDeltaMetadata>.Fail;
    }

    ITryResult<IDataMetadata> IDataMetaResolverProvider.ResolveMeta(DataId dataid)
    {
        return this.IsHandledData(dataid) ? TryResult<IDataMetadata>.GetSuccess(this.ResolveMeta(dataid)) : TryResult<IDataMetadata>.Fail;
    }
}
