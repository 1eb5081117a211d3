/*
 * Adds two helpers to IQueue, both built only on TryDequeue. One drains every item into a list,
 * and the other takes a single item and throws when the queue is empty.
 */
using System;
using System.Collections.Generic;

namespace Seldavio.Toolbox.Collections;

public static class QueueExtensions
{
    public static IReadOnlyList<T> DequeueAll<T>(this IQueue<T> queue)
    {
        List<T> result = new(queue.Count);
        // The loop stops at the first failed TryDequeue. An empty queue therefore gives an empty
        // list, and items added during the drain are also taken.
        while (queue.TryDequeue(out T? item))
        {
            result.Add(item!);
        }

        return result;
    }

    public static T Dequeue<T>(this IQueue<T> queue)
    {
        return queue.TryDequeue(out T? item) ? item! : throw new Exception("No items to dequeue");
    }
}
