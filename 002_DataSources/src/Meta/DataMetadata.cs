/*
 * Holds a data item's id, name and description, with an all-empty shared instance.
 */
using Seldavio.Toolbox;

namespace Seldavio.Data.Meta;

public sealed record DataMetadata(DataId Id, TString Name, TString Description) : IDataMetadata
{
    public static readonly DataMetadata Empty = new(DataId.Empty, TString.Empty, TString.Empty);
}
