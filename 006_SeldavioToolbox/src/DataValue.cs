/*
 * Immutable record pairing a DataId with a value and its Type.
 */
using System;

namespace Seldavio.Toolbox
{
    public sealed record DataValue(DataId Id, Type Type, object Value);
}
