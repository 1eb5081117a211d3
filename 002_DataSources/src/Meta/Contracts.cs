using Seldavio.Toolbox;

namespace Seldavio.Data.Meta;

/// <summary>What a piece of data is called, for people.</summary>
public interface IDataMetadata
{
    DataId Id { get; }

    TString Name { get; }

    TString Description { get; }
}

/// <summary>A change of a piece of data, described for people.</summary>
public interface IDataDeltaMetadata
{
    IDataMetadata Metadata { get; }

    TString PreviousState { get; }

    TString NextState { get; }

    TString Transition { get; }
}

/// <summary>
/// Providers return try results, so each one can decline an id; SortOrder is exposed for ordering
/// them.
/// </summary>
public interface IDataMetaResolverProvider
{
    int SortOrder { get; }

    ITryResult<IDataDeltaMetadata> ResolveDelta(DataId dataid, object? previous, object? next);

    ITryResult<IDataMetadata> ResolveMeta(DataId dataid);
}

/// <summary>
/// Results come back without a try wrapper, so the undo text builder reads Transition directly.
/// </summary>
public interface IDataMetaResolverManager
{
    IDataDeltaMetadata ResolveDelta(DataId dataid, object? previous, object? next);

    IDataMetadata ResolveMeta(DataId dataid);
}
