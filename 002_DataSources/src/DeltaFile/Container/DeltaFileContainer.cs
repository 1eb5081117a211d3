/*
 * Keeps one delta file open on a stream and mirrors its content in a State. The State is rebuilt
 * at open by replaying every block, then updated by each block appended afterwards. Append cuts
 * the stream back to the end of the last whole block, writes and flushes the new block, then
 * applies the same parts to the State, so memory and file change in the same order. The offset of
 * the next block and the stream position are shared by appends, blob reads, flushes and exports,
 * which all run under lockObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Data.Impl;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Data.DeltaFile.Container;

/// <summary>
/// A delta file (.seldavio): the text "SELDAVIO-DELTA", the layout version (<see cref="FileContentVersionEnum"/>),
/// then blocks appended one after the other: kind (int), length (int) and parts (<see cref="BinarySerializer.Merge"/>).
/// The first block is the file type, the second the file meta, the third the content version; then follow
/// transactions (values by DataId path with type and <see cref="BinarySerializer"/> bytes), immutable data by hash,
/// and content migrations. Reading replays the blocks; a block cut short (a crash while writing) ends the file and is
/// overwritten by the next write.
/// </summary>
public sealed class DeltaFileContainer : IImmutableDataReaderSource, IDisposable
{
    /// <summary>
    /// Open accepts only files whose stored layout number equals this value; any other number,
    /// older or newer, fails.
    /// </summary>
    public const FileContentVersionEnum CURRENT_LAYOUT = FileContentVersionEnum.DdDocSchemaVersion3;
    private static readonly byte[] MAGIC = Encoding.ASCII.GetBytes("SELDAVIO-DELTA");
    /// <summary>
    /// The header is the magic text followed by the layout number as a 4-byte int; the first block
    /// starts right after it.
    /// </summary>
    private static readonly int HEADER_LENGTH = MAGIC.Length + 4;

    /// <summary>
    /// These numbers are stored as the kind of each block, so changing one breaks reading of files
    /// already written; kinds the switch in State.Apply does not list are ignored.
    /// </summary>
    private enum BlockKind { FileType = 1, Meta = 2, ContentVersion = 3, Transaction = 4, ImmutableAdd = 5, ImmutableRemove = 6, Migration = 7 }

    private readonly IStream stream;
    private readonly bool writable;
    private readonly object lockObject = new();
    /// <summary>
    /// Changed in place by State.Apply under lockObject; it is only replaced through the
    /// constructor.
    /// </summary>
    private State state;
    /// <summary>
    /// Offset just past the last whole block: new blocks are written here, and anything beyond it
    /// is cut off before a write.
    /// </summary>
    private long end;

    private DeltaFileContainer(IStream stream, bool writable, State state, long end)
    {
        this.stream = stream;
        this.writable = writable;
        this.state = state;
        this.end = end;
    }

    public FileTypeId FileType => state.FileType!;

    public FileMeta Meta => state.Meta!;

    public int ContentVersion => state.ContentVersion;

    /// <summary>
    /// A copy of the current rows with their ids, taken under the lock so callers can enumerate it
    /// while blocks are being appended.
    /// </summary>
    public IReadOnlyList<MigrationBinaryDataValue> Rows
    {
        get { lock (lockObject) return state.Rows.Select(x => new MigrationBinaryDataValue(x.Key, x.Value)).ToArray(); }
    }

    /// <summary>
    /// Reads only the header plus the first block's 8-byte head and payload, not the whole file,
    /// and the first block must be the file type. The layout number is returned as stored, without
    /// comparing it to CURRENT_LAYOUT, so callers also see files that Open would refuse.
    /// </summary>
    public static ITryResult<FileInformation> TryReadInformation(IStream stream)
    {
        var header = new byte[HEADER_LENGTH + 8];
        stream.Seek(0, SeekOrigin.Begin);
        if (stream.Read(header, 0, header.Length) != header.Length || !header.Take(MAGIC.Length).SequenceEqual(MAGIC)
            || BitConverter.ToInt32(header, HEADER_LENGTH) != (int)BlockKind.FileType)
            return TryResult<FileInformation>.Fail;

        var payload = new byte[BitConverter.ToInt32(header, HEADER_LENGTH + 4)];
        if (stream.Read(payload, 0, payload.Length) != payload.Length)
            return TryResult<FileInformation>.Fail;

        var parts = payload.Split();
        var layout = (FileContentVersionEnum)BitConverter.ToInt32(header, MAGIC.Length);
        return TryResult<FileInformation>.GetSuccess(new FileInformation(new FileTypeId(Text(parts[0]), Text(parts[1])), layout));
    }

    /// <summary>
    /// Loads the whole stream and replays every block; int.MaxValue as the last transaction index
    /// sets no limit. The replay leaves end at the start of any cut-short tail, so the first append
    /// overwrites that tail. Files without both a file type and a meta block are refused.
    /// </summary>
    public static OperationResult<DeltaFileContainer> Open(IStream stream, bool writable)
    {
        var data = stream.ReadAllBytes();
        if (data.Length < HEADER_LENGTH || !data.Take(MAGIC.Length).SequenceEqual(MAGIC))
            return OperationResultExtensions.AsFail<DeltaFileContainer>("Okänt filformat¤".ToTranslatable());
        if (BitConverter.ToInt32(data, MAGIC.Length) != (int)CURRENT_LAYOUT)
            return OperationResultExtensions.AsFail<DeltaFileContainer>("Filen har en äldre filversion och kan inte öppnas¤".ToTranslatable());

        var state = Read(data, int.MaxValue, out var end);
        if (state.FileType == null || state.Meta == null)
            return OperationResultExtensions.AsFail<DeltaFileContainer>("Filen saknar filtyp¤".ToTranslatable());
        return new DeltaFileContainer(stream, writable, state, end).AsSuccess();
    }

    public static DeltaFileContainer Create(IStream stream, FileTypeId fileType, FileMeta meta, int contentVersion)
    {
        // SetLength(0) empties the stream and end starts at 0, so the header lands at offset 0 and
        // each later block follows it.
        var container = new DeltaFileContainer(stream, true, new State(), 0);
        stream.SetLength(0);
        container.Write(MAGIC.Concat(BitConverter.GetBytes((int)CURRENT_LAYOUT)).ToArray());
        container.Append(BlockKind.FileType, FileTypeParts(fileType));
        container.Append(BlockKind.Meta, MetaParts(meta));
        container.Append(BlockKind.ContentVersion, new[] { BitConverter.GetBytes(contentVersion) });
        return container;
    }

    /// <summary>
    /// Each value becomes a new row with a fresh Guid; State.Set then drops any older row that held
    /// the same path.
    /// </summary>
    public void AppendTransaction(string user, DateTime utc, IReadOnlyList<BinaryDataValue> values)
        => Append(BlockKind.Transaction, TransactionParts(user, utc, values.Select(x => new MigrationBinaryDataValue(Guid.NewGuid(), x))));

    /// <summary>Applies a content migration; it is written to the file only when <paramref name="persist"/> is set.</summary>
    public void ApplyMigration(ContentDataMigrationResult result, bool persist)
    {
        // Updated rows keep their ids, so they replace the rows they came from, while added rows
        // get new Guids. The parts are rows, merged removed ids and the new content version, in
        // the order State.Apply reads them.
        var rows = result.Updates.Concat(result.Added.Select(x => new MigrationBinaryDataValue(Guid.NewGuid(), x)));
        var parts = new[] { Rows2Bytes(rows), BinarySerializer.Merge(result.Removed.Select(x => x.ToByteArray()).ToArray()), BitConverter.GetBytes(result.Version) };
        // Without persist, only the State changes and the file keeps its old rows and content
        // version. The payload position passed is unused for migration blocks.
        if (persist)
            Append(BlockKind.Migration, parts);
        else
            lock (lockObject) state.Apply(BlockKind.Migration, parts, 0);
    }

    public void AddImmutable(ImmutableDataId id, byte[] data) => Append(BlockKind.ImmutableAdd, new[] { Bytes(id.Id), data });

    public void RemoveImmutable(ImmutableDataId id) => Append(BlockKind.ImmutableRemove, new[] { Bytes(id.Id) });

    public ITryResult<IImmutableDataReader> TryGetReader(ImmutableDataId id)
    {
        lock (lockObject)
        {
            // Ids never added, or since removed, fail.
            if (!state.Blobs.TryGetValue(id.Id, out var blob))
                return TryResult<IImmutableDataReader>.Fail;
            // In-memory data exists only for blobs added while the container was not writable.
            if (blob.Data != null)
                return TryResult<IImmutableDataReader>.GetSuccess(new ByteArrayImmutableDataReader(blob.Data));

            // Reads the stored bytes from the recorded position. Read may return fewer bytes than
            // asked, hence the loop, and the lock keeps a concurrent append from moving the stream
            // position in between.
            var data = new byte[blob.Length];
            stream.Seek(blob.Position, SeekOrigin.Begin);
            var read = 0;
            while (read < data.Length)
                read += stream.Read(data, read, data.Length - read);
            return TryResult<IImmutableDataReader>.GetSuccess(new ByteArrayImmutableDataReader(data));
        }
    }

    /// <summary>Gets the last transactions, the latest first.</summary>
    public IReadOnlyList<IDataTransaction> GetLast(int count)
    {
        // Transactions are kept in file order, so reversing gives the latest first; a count above
        // the history size returns all of them.
        lock (lockObject) return state.Transactions.AsEnumerable().Reverse().Take(count).ToArray();
    }

    /// <summary>Gets a new file (as bytes) holding the content right after the transaction with the given index.</summary>
    public byte[] ExportState(int transactionIndex)
    {
        byte[] data;
        lock (lockObject) data = stream.ReadAllBytes();
        var then = Read(data, transactionIndex, out _);
        var last = then.Transactions.LastOrDefault();

        // Writes blocks in the same kind, length, payload form as Append, but to the memory stream
        // instead of the file.
        var target = new MemoryStream();
        void AppendTo(BlockKind kind, IReadOnlyList<byte[]> parts)
        {
            var payload = BinarySerializer.Merge(parts);
            target.Write(BitConverter.GetBytes((int)kind), 0, 4);
            target.Write(BitConverter.GetBytes(payload.Length), 0, 4);
            target.Write(payload, 0, payload.Length);
        }

        // Copies the original header, so the export carries the same magic text and layout number.
        target.Write(data, 0, HEADER_LENGTH);
        AppendTo(BlockKind.FileType, FileTypeParts(then.FileType!));
        AppendTo(BlockKind.Meta, MetaParts(then.Meta!));
        AppendTo(BlockKind.ContentVersion, new[] { BitConverter.GetBytes(then.ContentVersion) });
        foreach (var blob in then.Blobs)
        {
            var bytes = new byte[blob.Value.Length];
            // Blob positions point into the bytes just read, so the data is copied from there
            // rather than read from the stream.
            Buffer.BlockCopy(data, (int)blob.Value.Position, bytes, 0, bytes.Length);
            AppendTo(BlockKind.ImmutableAdd, new[] { Bytes(blob.Key), bytes });
        }
        // Rows keep their ids, so replaying this one transaction yields the same rows as the state
        // it came from.
        AppendTo(BlockKind.Transaction, TransactionParts(last?.User ?? string.Empty, last?.DateAndTime ?? DateTime.UtcNow, then.Rows.Select(x => new MigrationBinaryDataValue(x.Key, x.Value))));
        return target.ToArray();
    }

    public void Flush()
    {
        lock (lockObject) stream.Flush();
    }

    /// <summary>
    /// Disposing the container disposes the stream given to Open or Create.
    /// </summary>
    public void Dispose() => stream.Dispose();

    /// <summary>
    /// When writable, the stream is first cut back to end, which drops a block cut short by a
    /// crash; the new block is then written and flushed before the State changes. When not
    /// writable, nothing reaches the stream and only the State is updated.
    /// </summary>
    private void Append(BlockKind kind, IReadOnlyList<byte[]> parts)
    {
        lock (lockObject)
        {
            // The merged payload is split again before it is applied, so the State sees exactly
            // the parts a later replay from the file would see.
            var payload = BinarySerializer.Merge(parts);
            if (writable)
            {
                stream.SetLength(end);
                Write(BitConverter.GetBytes((int)kind).Concat(BitConverter.GetBytes(payload.Length)).Concat(payload).ToArray());
            }

            // Immutable data that is not written stays in memory
            state.Apply(kind, payload.Split(), writable ? end - payload.Length : -1);
        }
    }

    /// <summary>
    /// Each write starts at end and moves end forward by the bytes written; the flush pushes the
    /// block to the stream before the caller updates the State.
    /// </summary>
    private void Write(byte[] bytes)
    {
        stream.Seek(end, SeekOrigin.Begin);
        stream.Write(bytes, 0, bytes.Length);
        stream.Flush();
        end += bytes.Length;
    }

    /// <summary>
    /// Replays blocks after the header while a whole 8-byte block head fits, stopping once more
    /// than lastTransactionIndex transactions are applied. A negative length, or one reaching past
    /// the data, marks a cut-short block; end then stays at that block's start. Example: with 100
    /// bytes of data and a block head at 90 claiming length 20, 90 + 8 + 20 = 118 exceeds 100, so
    /// reading stops with end 90.
    /// </summary>
    private static State Read(byte[] data, int lastTransactionIndex, out long end)
    {
        var state = new State();
        end = HEADER_LENGTH;
        while (end + 8 <= data.Length && state.Transactions.Count <= lastTransactionIndex)
        {
            var length = BitConverter.ToInt32(data, (int)end + 4);
            if (length < 0 || end + 8 + length > data.Length)
                break;

            var payload = new byte[length];
            Buffer.BlockCopy(data, (int)end + 8, payload, 0, length);
            end += 8 + length;
            // Once end has moved past the block, end - 8 - length is the block start, where its
            // kind is stored, and end - length is where its payload starts.
            state.Apply((BlockKind)BitConverter.ToInt32(data, (int)end - 8 - length), payload.Split(), end - length);
        }

        return state;
    }

    /// <summary>
    /// Provider id first, then item id: the order State.Apply reads them back.
    /// </summary>
    private static IReadOnlyList<byte[]> FileTypeParts(FileTypeId fileType) => new[] { Bytes(fileType.ProviderId), Bytes(fileType.ItemId) };

    /// <summary>
    /// Creation ticks, creator assembly name and version, then the custom items, each a merged key
    /// and value pair; State.Apply reads them at indexes 0 to 3.
    /// </summary>
    private static IReadOnlyList<byte[]> MetaParts(FileMeta meta) => new[]
    {
        BitConverter.GetBytes(meta.CreatedAtUtc.Ticks), Bytes(meta.CreatedByAssembly), Bytes(meta.CreatedByAssemblyVersion),
        BinarySerializer.Merge(meta.CustomMetaData.Select(x => BinarySerializer.Merge(new[] { Bytes(x.Key), Bytes(x.Value) })).ToArray()),
    };

    private static IReadOnlyList<byte[]> TransactionParts(string user, DateTime utc, IEnumerable<MigrationBinaryDataValue> rows)
        => new[] { Bytes(user), BitConverter.GetBytes(utc.Ticks), Rows2Bytes(rows) };

    /// <summary>
    /// Each row is merged as its Guid bytes, path, type and serialized value data; Bytes2Rows
    /// splits them back in the same order.
    /// </summary>
    private static byte[] Rows2Bytes(IEnumerable<MigrationBinaryDataValue> rows)
        => BinarySerializer.Merge(rows.Select(x => BinarySerializer.Merge(new[] { x.Id.ToByteArray(), Bytes(x.Value.IdPath), Bytes(x.Value.Type), x.Value.Data })).ToArray());

    private static IEnumerable<MigrationBinaryDataValue> Bytes2Rows(byte[] data)
        => data.Split().Select(x => x.Split()).Select(x => new MigrationBinaryDataValue(new Guid(x[0]), new BinaryDataValue(Text(x[1]), Text(x[2]), x[3])));

    private static byte[] Bytes(string text) => Encoding.UTF8.GetBytes(text);

    private static string Text(byte[] data) => Encoding.UTF8.GetString(data);

    /// <summary>
    /// Position and length of a blob's data in the file; Data is set instead when the blob lives
    /// only in memory.
    /// </summary>
    private sealed record Blob(long Position, int Length, byte[]? Data);

    /// <summary>The content of a file as its blocks, replayed in order, give it.</summary>
    private sealed class State
    {
        public FileTypeId? FileType;
        public FileMeta? Meta;
        public int ContentVersion;
        /// <summary>
        /// Set and Remove keep these two maps in step, so each path has at most one row and each
        /// row id at most one path.
        /// </summary>
        public readonly Dictionary<Guid, BinaryDataValue> Rows = new();
        public readonly Dictionary<string, Guid> RowByPath = new();
        /// <summary>
        /// Keyed by the id string, so adding the same id again replaces the entry.
        /// </summary>
        public readonly Dictionary<string, Blob> Blobs = new();
        public readonly List<Transaction> Transactions = new();

        /// <param name="payloadPosition">Where the payload starts in the file, -1 when it is not in the file.</param>
        public void Apply(BlockKind kind, IReadOnlyList<byte[]> parts, long payloadPosition)
        {
            switch (kind)
            {
                case BlockKind.FileType:
                    FileType = new FileTypeId(Text(parts[0]), Text(parts[1]));
                    break;
                case BlockKind.Meta:
                    var items = parts[3].Split().Select(x => x.Split()).Select(x => new FileMetaItem(Text(x[0]), Text(x[1]))).ToArray();
                    Meta = new FileMeta(new DateTime(BitConverter.ToInt64(parts[0], 0), DateTimeKind.Utc), Text(parts[1]), Text(parts[2]), items);
                    break;
                case BlockKind.ContentVersion:
                    ContentVersion = BitConverter.ToInt32(parts[0], 0);
                    break;
                case BlockKind.Transaction:
                    // Each change pairs the row its path held before with the new value. If one
                    // transaction sets the same path twice, the second change sees the first as
                    // its previous value, because Set runs before the next row is read.
                    var changes = new List<(BinaryDataValue? Previous, BinaryDataValue Next)>();
                    foreach (var row in Bytes2Rows(parts[2]))
                    {
                        changes.Add((RowByPath.TryGetValue(row.Value.IdPath, out var old) ? Rows[old] : null, row.Value));
                        Set(row);
                    }

                    // The index is the transaction's position among all transactions replayed so
                    // far, counting from 0; GetLast and ExportState rely on it.
                    Transactions.Add(new Transaction(Transactions.Count, Text(parts[0]), new DateTime(BitConverter.ToInt64(parts[1], 0), DateTimeKind.Utc), changes));
                    break;
                case BlockKind.ImmutableAdd:
                    // The data is the second part: after the part count, the id length, the id and the data length
                    var id = Text(parts[0]);
                    // Example: with a 10-byte id and the payload at offset 1000, the data starts
                    // at 1000 + 12 + 10 = 1022. For an in-memory blob the position is meaningless
                    // and Data is used instead.
                    Blobs[id] = new Blob(payloadPosition + 12 + parts[0].Length, parts[1].Length, payloadPosition < 0 ? parts[1] : null);
                    break;
                case BlockKind.ImmutableRemove:
                    Blobs.Remove(Text(parts[0]));
                    break;
                case BlockKind.Migration:
                    // Removals run before the new rows are set, so a migration can drop a row and
                    // add another at the same path.
                    foreach (var removed in parts[1].Split())
                        Remove(new Guid(removed));
                    foreach (var row in Bytes2Rows(parts[0]))
                        Set(row);
                    ContentVersion = BitConverter.ToInt32(parts[2], 0);
                    break;
            }
        }

        private void Set(MigrationBinaryDataValue row)
        {
            // Drops the row with the same id and any other row on the same path before adding. For
            // example, a new row X for path a/b replaces row Y that held a/b, after which Y's id
            // no longer resolves.
            Remove(row.Id);
            if (RowByPath.TryGetValue(row.Value.IdPath, out var old))
                Remove(old);
            Rows[row.Id] = row.Value;
            RowByPath[row.Value.IdPath] = row.Id;
        }

        /// <summary>
        /// Ids with no row are ignored.
        /// </summary>
        private void Remove(Guid id)
        {
            if (Rows.TryGetValue(id, out var value))
            {
                Rows.Remove(id);
                RowByPath.Remove(value.IdPath);
            }
        }
    }

    private sealed class Transaction : IDataTransaction
    {
        /// <summary>
        /// Deltas are built on the first read of Changes, not while the file is being replayed.
        /// </summary>
        private readonly Lazy<IReadOnlyList<IDataValueDelta>> changes;

        public Transaction(int index, string user, DateTime dateAndTime, IReadOnlyList<(BinaryDataValue? Previous, BinaryDataValue Next)> changes)
        {
            Index = index;
            User = user;
            DateAndTime = dateAndTime;
            this.changes = new(() => changes.Select(x =>
            {
                var next = x.Next.DataValue;
                // A path with no earlier row gives a null previous value.
                return (IDataValueDelta)new DataValueDelta(next.Id, next.Type, x.Previous?.DataValue.Value, next.Value);
            }).ToArray());
        }

        public int Index { get; }

        public string User { get; }

        public DateTime DateAndTime { get; }

        public IReadOnlyList<IDataValueDelta> Changes => changes.Value;
    }
}
