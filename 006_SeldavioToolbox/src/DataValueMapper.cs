/*
 * Typed wrappers over IDataValueMapper. Get casts the untyped result to T, and both Set forms wrap
 * one DataValue in a single-element array for the batch SetUntyped.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using System;

namespace Seldavio.Toolbox
{
    public static class DataValueMapperExtensions
    {
        public static T Get<T>(this IDataValueMapper mapper, DataId id)
        {
            var value = mapper.GetUntyped(id, typeof(T), out _);
            // A value that is not a T makes this cast throw.
            return (T)value;
        }

        public static void Set<T>(this IDataValueMapper mapper, DataId id, object value)
        {
            // T only supplies the Type, and value is passed on without a check.
            SetUntyped(mapper, id, typeof(T), value);
        }

        public static void SetUntyped(this IDataValueMapper mapper, DataId id, Type type, object value)
        {
            mapper.SetUntyped(new DataValue(id, type, value).ToSingleElementArray());
        }
    }
}
