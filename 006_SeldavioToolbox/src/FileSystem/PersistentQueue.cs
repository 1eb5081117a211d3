/*
 * Keeps a FIFO queue of serialized items in one file so that they survive restarts. The file
 * begins with a 16-byte header of four Int32 values, followed by blocks that each hold an 8-byte
 * signature, a 4-byte length and a payload. Enqueue appends blocks at the write position and
 * rewrites the header. Dequeue advances the read position, after which CheckTruncateFile either
 * resets an empty file or moves the remaining blocks to the front. Peeked items remember their
 * read position, so their deferred dequeue only takes effect while they are still the head, and
 * every file access goes through one lock.
 */
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Seldavio.Toolbox.FileSystem
{
    public class PersistentQueue<T> : IQueue<T>, IDisposable
    {
        /// <summary>
        /// Four 4-byte fields; this is also the position of the first block.
        /// </summary>
        private static readonly int HEADER_SIZE = 16; // version, count, writePos, readPos

        /// <summary>
        /// Written before every block and checked on read, so a read position that is not at the
        /// start of a block is detected.
        /// </summary>
        private static readonly byte[] SIGNATURE = new byte[] { 0x40, 0x66, 0x09, 0x1E, 0xEF, 0x68, 0x3C, 0x0C };

        private readonly FileStream stream;
        private readonly string filename;
        private readonly object lockObject = new object();
        private int readPos;
        private int writePos;
        private const int VERSION = 1;
        private int count;
        /// <summary>
        /// Amount of consumed space in front of readPos, in bytes, above which the remaining blocks
        /// are moved to the front of the file.
        /// </summary>
        private const int TRUNCATE_MIN_FREE_SPACE = 500000;


        /// <summary>
        /// Opens the file with FileShare.None, so only one instance can use it at a time. A missing
        /// file, or one shorter than the header, starts as an empty queue; a file with another
        /// version is rejected.
        /// </summary>
        public PersistentQueue(string filename)
        {
            this.stream = FileStreamFactory.Open(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            this.filename = filename;

            int version;
            ReadHeader(stream, out version, out this.count, out this.writePos, out this.readPos);

            if (version != VERSION)
                throw new Exception(string.Format("Bad persistent queue file version ({0} while {1} was expected in {2})", version, VERSION, filename));
        }

        /// <summary>
        /// When fewer than 16 bytes can be read, as with a new file, the defaults describe an empty
        /// queue with both positions right after the header and the current version, so the
        /// constructor's version check passes.
        /// </summary>
        private static void ReadHeader(FileStream stream, out int version, out int count, out int wpos, out int rpos)
        {
            stream.Seek(0, SeekOrigin.Begin);

            byte[] bytes_header = new byte[HEADER_SIZE];
            int nb = stream.Read(bytes_header, 0, bytes_header.Length);

            if (nb == bytes_header.Length)
            {
                version = BitConverter.ToInt32(bytes_header, 0);
                count = BitConverter.ToInt32(bytes_header, 4);
                wpos = BitConverter.ToInt32(bytes_header, 8);
                rpos = BitConverter.ToInt32(bytes_header, 12);
            }
            else
            {
                count = 0;
                wpos = HEADER_SIZE;
                rpos = HEADER_SIZE;

                version = VERSION;
            }
        }

        /// <summary>
        /// Rewrites all four fields in place at the start of the file and flushes, so that the
        /// stored positions match the in-memory ones after each change.
        /// </summary>
        private static void WriteHeader(FileStream stream, int version, int count, int wpos, int rpos)
        {
            stream.Seek(0, SeekOrigin.Begin);

            byte[] bytes_header = new byte[HEADER_SIZE];
            Buffer.BlockCopy(System.BitConverter.GetBytes(version), 0, bytes_header, 0, 4);
            Buffer.BlockCopy(System.BitConverter.GetBytes(count), 0, bytes_header, 4, 4);
            Buffer.BlockCopy(System.BitConverter.GetBytes(wpos), 0, bytes_header, 8, 4);
            Buffer.BlockCopy(System.BitConverter.GetBytes(rpos), 0, bytes_header, 12, 4);
            stream.Write(bytes_header, 0, bytes_header.Length);
            stream.Flush();
        }


        /// <summary>
        /// Writes the signature, length and payload at pos and reports the position after them; for
        /// example, a 10-byte payload at 16 gives newPos 16 + 8 + 4 + 10 = 38.
        /// </summary>
        private static void WriteBlock(Stream stream, int pos, byte[] data, out int newPos)
        {
            stream.Seek(pos, SeekOrigin.Begin);
            stream.Write(SIGNATURE, 0, SIGNATURE.Length);
            stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            stream.Write(data, 0, data.Length);

            newPos = pos + SIGNATURE.Length + 4 + data.Length;
            stream.Flush();
        }

        /// <summary>
        /// Counterpart of WriteBlock: it checks the signature at pos, then reads the length prefix
        /// and that many payload bytes. newPos uses the same arithmetic, so it lands on the next
        /// block, and the file name only appears in the error message.
        /// </summary>
        private static void ReadBlock(string filenameForReference, Stream stream, int pos, out byte[] data, out int newPos)
        {
            stream.Seek(pos, SeekOrigin.Begin);

            // Read and verify signature
            byte[] signature = new byte[SIGNATURE.Length];
            stream.Read(signature, 0, signature.Length);

            if (!ByteArrayComparer.Instance.Equals(signature, SIGNATURE))
                throw new Exception(string.Format("Invalid signature at {0} in {1}", pos, filenameForReference));

            // Read data
            byte[] bytes_datalen = new byte[4];
            stream.Read(bytes_datalen, 0, bytes_datalen.Length);
            int datalen = BitConverter.ToInt32(bytes_datalen, 0);

            data = new byte[datalen];
            stream.Read(data, 0, data.Length);

            newPos = pos + SIGNATURE.Length + 4 + data.Length;
        }

        #region IDisposable Members

        public bool IsDisposed { get; private set; }

        #endregion

        /// <summary>
        /// Runs after every change while the caller holds the lock: after an enqueue, after a
        /// committed dequeue and after Clear.
        /// </summary>
        private void CheckTruncateFile()
        {
            if (count == 0)
            {
                // Reset the whole file
                stream.SetLength(HEADER_SIZE);
                this.writePos = HEADER_SIZE;
                this.readPos = HEADER_SIZE;
                WriteHeader(stream, VERSION, 0, writePos, readPos);
            }
            else if (readPos > TRUNCATE_MIN_FREE_SPACE)
            {
                // moveOffset is negative and shifts both positions down. For example, readPos
                // 600000 and writePos 600100 give moveOffset -599984, so 100 bytes are copied to
                // position 16 and the new positions are 16 and 116.
                int moveOffset = HEADER_SIZE - readPos;
                byte[] data = new byte[writePos - readPos];

                stream.Seek(readPos, SeekOrigin.Begin);
                stream.Read(data, 0, data.Length);
                stream.Seek(HEADER_SIZE, SeekOrigin.Begin);
                // readPos + moveOffset equals HEADER_SIZE, so this drops everything after the
                // header; the copied bytes then extend the file again.
                stream.SetLength(readPos + moveOffset);
                stream.Write(data, 0, data.Length);
                readPos += moveOffset;
                writePos += moveOffset;

                WriteHeader(stream, VERSION, count, writePos, readPos);
            }
        }

        /// <summary>
        /// Reads and deserializes the item at readPos without changing any state. It returns an
        /// action that commits the removal: the action moves readPos to the end of this block,
        /// decrements count, saves the header and may compact the file. Because that end position
        /// is fixed now, QueueItem checks that readPos is unchanged before running the action.
        /// </summary>
        private bool PeekOrDequeue(out T item, out Action dequeueAction)
        {
            lock (this.lockObject)
            {
                if (this.count > 0)
                {
                    byte[] data;
                    int newpos;
                    ReadBlock(this.filename, stream, this.readPos, out data, out newpos);

                    item = BinarySerializer.FromBytes<T>(data);

                    dequeueAction = () =>
                    {
                        readPos = newpos;
                        count--;
                        WriteHeader(stream, VERSION, count, writePos, readPos);
                        CheckTruncateFile();
                    };

                    return true;
                }
                else
                {
                    // With count at 0 the file is not read and no action is returned.
                    dequeueAction = null;
                    item = default(T);
                    return false;
                }
            }
        }


        #region IQueue<T> Members

        int IQueue<T>.Count
        {
            get { return this.count; }
        }

        /// <summary>
        /// Writes the item as a one-element batch and returns the same item.
        /// </summary>
        T IQueue<T>.Enqueue(T item)
        {
            this.EnqueueRange(item.ToSingleElementArray());

            return item;
        }

        /// <summary>
        /// All items are serialized before the lock is taken, so a serialization failure leaves the
        /// file unchanged, and an empty list returns without writing anything. The header is
        /// written once after every block is appended, so its count and write position cover the
        /// whole batch.
        /// </summary>
        public void EnqueueRange(IReadOnlyList<T> items)
        {
            byte[][] rawItems = items.Select(x => BinarySerializer.ToBytes(x)).ToArray();
            if (rawItems.Length == 0)
                return;

            lock (this.lockObject)
            {
                foreach (byte[] data in rawItems)
                {
                    // writePos is both the input and the out value, so each block starts where the
                    // previous one ended.
                    WriteBlock(this.stream, this.writePos, data, out this.writePos);
                    this.count++;
                }

                WriteHeader(stream, VERSION, count, writePos, readPos);

                CheckTruncateFile();
            }
        }

        /// <summary>
        /// The peek and the commit run under one lock, so no other caller can take the same block
        /// between them. C# locks are reentrant, so PeekOrDequeue taking the same lock again does
        /// not block.
        /// </summary>
        bool IQueue<T>.TryDequeue(out T item)
        {
            Action dequeueAction;
            lock (this.lockObject)
            {
                if (!this.PeekOrDequeue(out item, out dequeueAction))
                    return false;

                dequeueAction();
                return true;
            }
        }

        /// <summary>
        /// The returned handle records the current readPos; its Dequeue removes the item only while
        /// that position is still the head of the queue.
        /// </summary>
        bool IQueue<T>.TryPeek(out IQueueItem<T> item)
        {
            T i;
            Action dequeueAction;
            lock (this.lockObject)
            {
                if (this.PeekOrDequeue(out i, out dequeueAction))
                {
                    item = new QueueItem(this, this.readPos, i, dequeueAction);
                    return true;
                }
            }

            item = null;
            return false;
        }


        /// <summary>
        /// Repeated calls return early. After the stream is closed, the file is deleted if the
        /// queue is empty, so a later instance starts from a fresh file.
        /// </summary>
        void IDisposable.Dispose()
        {
            lock (this.lockObject)
            {
                if (this.IsDisposed)
                    return;

                this.IsDisposed = true;

                this.stream.Flush();
                this.stream.Close();
                this.stream.Dispose();

                if (this.count == 0)
                    File.Delete(this.filename);
            }
        }

        /// <summary>
        /// Discards all items by moving readPos to writePos; with count at 0, CheckTruncateFile
        /// then shrinks the file to its header and saves the reset header.
        /// </summary>
        void IQueue<T>.Clear()
        {
            lock(this.lockObject)
            {
                this.count = 0;
                this.readPos = this.writePos;

                CheckTruncateFile();
            }
        }

        #endregion

        #region QueueItem

        /// <summary>
        /// Handle returned by TryPeek that holds the deserialized item and the deferred removal for
        /// it.
        /// </summary>
        private sealed class QueueItem : IQueueItem<T>
        {
            private PersistentQueue<T> parent;
            private int currentReadPos;
            private T item;
            private Action dequeueAction;
            private bool isDequeued;

            public QueueItem(PersistentQueue<T> parent, int currentReadPos, T item, Action dequeueAction)
            {
                this.parent = parent;
                this.currentReadPos = currentReadPos;
                this.item = item;
                this.dequeueAction = dequeueAction;
            }

            #region IQueueItem<T> Members

            T IQueueItem<T>.Item
            {
                get { return this.item; }
            }

            /// <summary>
            /// Reports true only while this handle has not dequeued the item and the queue head is
            /// still the position the item was read from; once any other dequeue moves readPos, it
            /// reports false.
            /// </summary>
            bool IQueueItem<T>.IsQueued
            {
                get
                {
                    return !this.isDequeued && this.parent.readPos == this.currentReadPos;
                }
            }

            /// <summary>
            /// The position check under the parent's lock stops a stale handle from removing
            /// whatever block is now at the head. isDequeued is set either way, so later calls do
            /// nothing.
            /// </summary>
            void IQueueItem<T>.Dequeue()
            {
                lock (this.parent.lockObject)
                {
                    if (!this.isDequeued && this.parent.readPos == this.currentReadPos)
                        this.dequeueAction();
                }

                this.isDequeued = true;
            }

            #endregion
        }

        #endregion
    }
}
