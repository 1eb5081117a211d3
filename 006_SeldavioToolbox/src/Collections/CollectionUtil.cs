using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Toolbox.Collections
{
    public static class CollectionUtil
    {
        public static IReadOnlyList<T> EnsureList<T>(this IEnumerable<T>? items)
        {
            if (items == null) return EmptyList<T>.Value;
            return items as IReadOnlyList<T> ?? items.ToArray();
        }

        public static T[] ToSingleElementArray<T>(this T item) => new[] { item };

        public static bool IsNullOrEmpty<T>(this IEnumerable<T>? items) => items == null || !items.Any();

        public static IEnumerable<(int Index, T Item)> WithIndex<T>(this IEnumerable<T> items) => items.Select((item, index) => (index, item));

        /// <summary>Queue.TryDequeue, which .NET Framework lacks.</summary>
        public static bool TryDequeue<T>(this Queue<T> queue, out T result)
        {
            if (queue.Count == 0)
            {
                result = default!;
                return false;
            }

            result = queue.Dequeue();
            return true;
        }

        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> factory)
        {
            if (!dictionary.TryGetValue(key, out var value))
            {
                value = factory();
                dictionary.Add(key, value);
            }
            return value;
        }

        public static void AddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            dictionary.GetOrAdd(key, () => new List<TValue>()).Add(value);
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }

        public static bool TryRemove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) => dictionary.Remove(key);

        public static void Remove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<TKey> keys)
        {
            foreach (var key in keys) dictionary.Remove(key);
        }

        public static int? GetIndexOf<T>(this IEnumerable<T> items, T item)
        {
            int index = 0;
            foreach (var i in items)
            {
                if (EqualityComparer<T>.Default.Equals(i, item)) return index;
                index++;
            }
            return null;
        }

        /// <summary>Like ToDictionary, but the first of several items with the same key wins.</summary>
        public static Dictionary<TKey, TValue> ToDictionarySafe<T, TKey, TValue>(this IEnumerable<T> items, Func<T, TKey> keySelector, Func<T, TValue> valueSelector, IEqualityComparer<TKey>? comparer = null)
        {
            var result = new Dictionary<TKey, TValue>(comparer ?? EqualityComparer<TKey>.Default);
            foreach (var item in items)
            {
                var key = keySelector(item);
                if (!result.ContainsKey(key)) result.Add(key, valueSelector(item));
            }
            return result;
        }

        public static bool TryPeek<T>(this Stack<T> stack, ref T item)
        {
            if (stack.Count == 0) return false;
            item = stack.Peek();
            return true;
        }

        public static bool TryPop<T>(this Stack<T> stack, out T item)
        {
            if (stack.Count > 0)
            {
                item = stack.Pop();
                return true;
            }
            item = default!;
            return false;
        }
    }

    public static class EmptyList<T>
    {
        public static readonly IReadOnlyList<T> Value = new T[0];
    }

    public static class EmptyArray<T>
    {
        public static readonly T[] Value = new T[0];
    }

    public static class EnumUtil
    {
        public static IReadOnlyList<T> GetValues<T>() where T : struct, Enum => Enum.GetValues(typeof(T)).Cast<T>().ToArray();

        public static T Parse<T>(string text) where T : struct, Enum => (T)Enum.Parse(typeof(T), text, true);

        public static bool IsFlagSet<T>(this T value, T flag) where T : struct, Enum => value.HasFlag(flag);
    }

    /// <summary>A list whose items are made when first read.</summary>
    public sealed class LazyList<T> : IReadOnlyList<T>
    {
        private readonly Lazy<IReadOnlyList<T>> items;

        public LazyList(Func<IReadOnlyList<T>> factory)
        {
            items = new Lazy<IReadOnlyList<T>>(factory);
        }

        public T this[int index] => items.Value[index];

        public int Count => items.Value.Count;

        public IEnumerator<T> GetEnumerator() => items.Value.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A stack that forgets its oldest items beyond a given depth.</summary>
    public sealed class LimitedStack<T>
    {
        private readonly int maxCount;
        private readonly LinkedList<T> items = new LinkedList<T>();

        public LimitedStack(int maxCount)
        {
            this.maxCount = maxCount;
        }

        public int Count => items.Count;

        public void Push(T item)
        {
            items.AddFirst(item);
            while (items.Count > maxCount) items.RemoveLast();
        }

        public bool TryPeek(out T item)
        {
            item = items.Count > 0 ? items.First.Value : default!;
            return items.Count > 0;
        }

        public bool TryPop(out T item)
        {
            if (!TryPeek(out item)) return false;
            items.RemoveFirst();
            return true;
        }

        public void Clear() => items.Clear();
    }
}
