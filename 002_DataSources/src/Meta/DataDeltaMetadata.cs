/*
 * Pairs a data item's metadata with text for its previous state, next state and transition.
 */
using Seldavio.Toolbox;

namespace Seldavio.Data.Meta;

public sealed record DataDeltaMetadata(IDataMetadata Metadata, TString PreviousState, TString NextState, TString Transition)
    : IDataDeltaMetadata
{
    public static readonly DataDeltaMetadata Empty =
        new(DataMetadata.Empty, TString.Empty, TString.Empty, TString.Empty);
}
