using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Toolbox.Collections
{
    public interface IQueue<T>
    {
        int Count { get; }
        T Enqueue(T item);
        bool TryDequeue(out T item);
        bool TryPeek(out IQueueItem<T> item);
        void Clear();
    }

    public interface IQueueItem<T>
    {
        T Item { get; }
        bool IsQueued { get; }
        void Dequeue();
    }

    public sealed class InMemoryQueue<T> : IQueue<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();

        public int Count { get { lock (items) return items.Count; } }

        public T Enqueue(T item)
        {
            lock (items) items.AddLast(item);
            return item;
        }

        public bool TryDequeue(out T item)
        {
            lock (items)
            {
                item = items.Count > 0 ? items.First.Value : default!;
                if (items.Count == 0) return false;
                items.RemoveFirst();
                return true;
            }
        }

        public bool TryPeek(out IQueueItem<T> item)
        {
            lock (items)
            {
                item = items.Count > 0 ? new QueueItem(this, items.First) : null!;
                return items.Count > 0;
            }
        }

        public void Clear()
        {
            lock (items) items.Clear();
        }

        private sealed class QueueItem : IQueueItem<T>
        {
            private readonly InMemoryQueue<T> parent;
            private readonly LinkedListNode<T> node;

            public QueueItem(InMemoryQueue<T> parent, LinkedListNode<T> node)
            {
                this.parent = parent;
                this.node = node;
            }

            public T Item => node.Value;

            public bool IsQueued { get { lock (parent.items) return node.List != null; } }

            public void Dequeue()
            {
                lock (parent.items)
                {
                    if (node.List != null) parent.items.Remove(node);
                }
            }
        }
    }

    /// <summary>A queue that keeps nothing (for documents opened read-only).</summary>
    public sealed class NopQueue<T> : IQueue<T>
    {
        public int Count => 0;

        public T Enqueue(T item) => item;

        public bool TryDequeue(out T item)
        {
            item = default!;
            return false;
        }

        public bool TryPeek(out IQueueItem<T> item)
        {
            item = null!;
            return false;
        }

        public void Clear() { }
    }

    /// <summary>
    /// Keeps new items in memory for a while and hands them on to the inner (persistent) queue
    /// once they are older than the buffer time, or when the queue is read or disposed.
    /// </summary>
    public sealed class BufferQueue<T> : IQueue<T>, IDisposable
    {
        private readonly IQueue<T> inner;
        private readonly TimeSpan bufferTime;
        private readonly List<(DateTime Time, T Item)> buffer = new List<(DateTime, T)>();

        public BufferQueue(IQueue<T> inner, TimeSpan bufferTime)
        {
            this.inner = inner;
            this.bufferTime = bufferTime;
        }

        private void Flush(bool all)
        {
            var limit = DateTime.Now - bufferTime;
            var ready = buffer.TakeWhile(x => all || x.Time <= limit).ToArray();
            foreach (var i in ready) inner.Enqueue(i.Item);
            buffer.RemoveRange(0, ready.Length);
        }

        public int Count { get { lock (buffer) return inner.Count + buffer.Count; } }

        public T Enqueue(T item)
        {
            lock (buffer)
            {
                buffer.Add((DateTime.Now, item));
                Flush(false);
            }
            return item;
        }

        public bool TryDequeue(out T item)
        {
            lock (buffer)
            {
                Flush(true);
                return inner.TryDequeue(out item);
            }
        }

        public bool TryPeek(out IQueueItem<T> item)
        {
            lock (buffer)
            {
                Flush(true);
                return inner.TryPeek(out item);
            }
        }

        public void Clear()
        {
            lock (buffer)
            {
                buffer.Clear();
                inner.Clear();
            }
        }

        public void Dispose()
        {
            lock (buffer) Flush(true);
            (inner as IDisposable)?.Dispose();
        }
    }
}
