/*
 * Immutable record of one DataId's change: Type, previous and next value.
 */
using System;

namespace Seldavio.Toolbox
{
    public sealed record DataValueDelta(DataId Id, Type Type, object Previous, object Next) : IDataValueDelta;
}
