/*
 * Attribute the default copy serializer checks to skip properties; serializable type-plus-bytes
 * record.
 */
using System;

namespace Seldavio.UI.Wpf.Clipboarding.CopyData
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DontCopyAttribute : Attribute
    {

    }

    [Serializable]
    public sealed record CopyPasteData(string Type, byte[] Data);
}
