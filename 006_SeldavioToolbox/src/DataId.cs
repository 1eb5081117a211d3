/*
 * Represents a hierarchical identifier as a backslash-separated path. It keeps the segment list,
 * the last segment, the joined string and that string's characters. Instances come only from
 * Create, Join or GetSubpart, because both constructors are private. The string form is split on
 * the delimiter, while the segment form is joined with it. Equality and hashing use the joined
 * string.
 */
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.WorkInProgress;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Toolbox
{
    [BinarySerializer(typeof(DataIdSerializer))]
    public sealed class DataId
    {
        internal const char DELIMITER_CHAR = '\\';
        internal static readonly string DELIMITER = DELIMITER_CHAR.ToString();
        public static readonly DataId Empty = new DataId(string.Empty);

        readonly string fullpath;
        /// <summary>
        /// Characters of fullpath, read by IsSubpathOf for index-by-index prefix comparison.
        /// </summary>
        internal readonly char[] pathchars;

        /// <summary>
        /// Returns path of parentPath and next joined by \
        /// </summary>
        /// <param name="parentPath"></param>
        /// <param name="next"></param>
        /// <returns></returns>
        public static DataId Join(DataId parentPath, DataId next)
        {
            // When either side is null or empty, the other is returned as it is. Otherwise "a\b"
            // and "c" give "a\b\c".
            if(parentPath.IsNullOrEmpty()) { return next; }
            if(next.IsNullOrEmpty()) { return parentPath; }
            FixLater.Optimze();
            return new DataId(parentPath.GetPath() + DELIMITER + next.GetPath());
        }

        public static DataId GetSubpart(DataId rootPart, DataId fullPath)
        {
            // Drops as many leading segments of fullPath as rootPart has, e.g. root "a\b" and full
            // "a\b\c" give "c".
            return new DataId(fullPath.Path.Skip(rootPart.Path.Count).ToArray(), null);
        }

        public static DataId Create(string path)
        {
            return new DataId(path);
        }

        /// <summary>
        /// The original string is kept as fullpath, so "a\b" gets Path ["a","b"] and Leaf "b".
        /// </summary>
        private DataId(string path) : this(path.Split(new string[] { DELIMITER }, StringSplitOptions.None), path) { }

        public static DataId Create(params string[] path)
        {
            return new DataId(path, null);
        }

        private DataId(string[] parts, string fullpath)
        {
            // Null parts become an empty array, leaving Leaf empty.
            parts = parts ?? Array.Empty<string>();
            Path = parts;
            if(parts.Length != 0)
            {
                Leaf = parts[parts.Length - 1];
            }
            else
            {
                Leaf = string.Empty;
            }
            // With no full string given, fullpath is rebuilt by joining the parts, so
            // Create("a","b") equals Create("a\b").
            this.fullpath = fullpath ?? string.Join(DELIMITER, parts);
            pathchars = this.fullpath.ToCharArray();
        }

        /// <summary>
        /// full path joined by \
        /// </summary>
        /// <returns></returns>
        public string GetPath() => fullpath;

        public IReadOnlyList<string> Path { get; }

        public string Leaf { get; }
        public override int GetHashCode() => fullpath.GetHashCode();
        public override string ToString() => fullpath;
        public override bool Equals(object obj)
        {
            return (obj is DataId other) && other.fullpath == fullpath;
        }
    }
}
