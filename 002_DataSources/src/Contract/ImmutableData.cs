/*
 * Identifies data that never changes by the hash string of its bytes, so equal content always gets
 * equal ids. Such data is read through readers that return byte ranges of a known size. A reader
 * source looks readers up by id, and a manager also adds and removes data by id.
 */
using System.Collections.Generic;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;

namespace Seldavio.Data.Contract;

/// <summary>The id of a piece of data that never changes (e.g. an image), given by its content hash.</summary>
public sealed record ImmutableDataId(string Id)
{
    public static readonly ImmutableDataId Empty = new(string.Empty);

    public static ImmutableDataId GetId(byte[] data) => new(Sha256Hash.GetHashString(data));
}

public sealed class ImmutableDataIdComparer : IEqualityComparer<ImmutableDataId>
{
    public static readonly ImmutableDataIdComparer Instance = new();

    /// <summary>
    /// Two ids are equal when their Id strings are equal, and two null ids are also equal, since
    /// both sides then give null.
    /// </summary>
    public bool Equals(ImmutableDataId? x, ImmutableDataId? y) => x?.Id == y?.Id;

    /// <summary>
    /// A null Id string hashes to 0, matching Equals, which treats such ids as equal.
    /// </summary>
    public int GetHashCode(ImmutableDataId obj) => obj.Id?.GetHashCode() ?? 0;
}

public interface IImmutableDataReader
{
    int Size { get; }

    byte[] Read(int pos, int byteCount);
}

public interface IImmutableDataReaderSource
{
    ITryResult<IImmutableDataReader> TryGetReader(ImmutableDataId id);
}

public interface IImmutableDataManager : IImmutableDataReaderSource
{
    OperationResult<ZenonEmpty> Add(ImmutableDataId id, IImmutableDataReader source);

    OperationResult<ZenonEmpty> Remove(ImmutableDataId id);
}

public static class ImmutableDataReaderExtensions
{
    /// <summary>
    /// Reads the whole content in one call: Size bytes from position 0.
    /// </summary>
    public static byte[] ToByteArray(this IImmutableDataReader reader) => reader.Read(0, reader.Size);
}
