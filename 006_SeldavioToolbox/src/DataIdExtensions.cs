/*
 * Helpers for DataId: an emptiness test, and prefix checks that decide whether one id lies
 * strictly under another and yield the remaining relative path. IsSubpathOf does the
 * character-level check, and GetSubDataIds and IsSubpathOfOrEqualTo build on it.
 */
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.WorkInProgress;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Seldavio.Toolbox
{
    public static class DataIdExtensions
    {
        public static bool IsNullOrEmpty(this DataId dataId)
        {
            // An id counts as empty when it is null, has no segments, or has only empty segments,
            // so Empty qualifies.
            return dataId == null || dataId.Path.IsNullOrEmpty() || dataId.Path.All(x => string.IsNullOrEmpty(x));
        }

        /// <summary>
        /// Keeps the relative part of each id strictly under parentId, e.g. parent "a" with "a\b",
        /// "a" and "c" gives ["b"].
        /// </summary>
        public static IReadOnlyList<DataId> GetSubDataIds(this IEnumerable<DataId> dataIds, DataId parentId)
        {
            var list = new List<DataId>();
            foreach(var dataId in dataIds)
            {
                if(dataId.IsSubpathOf(parentId, out var sub))
                {
                    list.Add(sub);
                }
            }
            return list;
        }

        /// <summary>
        /// Example: "a\b"  ,  "a\b\c" -> true ,  "c"<br />
        /// Example: "a\b"  , "a\c" , new("c") -> false<br />
        /// Example: "a\b"  , "d" , new("d") -> false
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsSubpathOf(this DataId id, DataId parentId, out DataId subPart)
        {
            // id must be longer than parentId, with the delimiter right after the prefix. This
            // rules out equal ids and "ab" under "a". For "a\b\c" under "a\b", index 3 holds '\'.
            if(id.pathchars.Length > parentId.pathchars.Length && id.pathchars[parentId.pathchars.Length] == DataId.DELIMITER_CHAR)
            {
                for(int i = 0; i < parentId.pathchars.Length; i++)
                {
                    if(id.pathchars[i] != parentId.pathchars[i])
                    {
                        subPart = DataId.Empty;
                        return false;
                    }
                }
                // The characters after that delimiter become subPart, "c" in the example above.
                var characters = id.pathchars.Skip(parentId.pathchars.Length + 1).ToArray();
                var path = new string(characters);
                subPart = DataId.Create(path);
                return true;
            }
            subPart = DataId.Empty;
            return false;
        }

        public static bool IsSubpathOfOrEqualTo(this DataId id, DataId dataId)
        {
            // Equal ids also count, compared segment by segment through DataIdComparer.
            return DataIdComparer.Instance.Equals(id, dataId) || id.IsSubpathOf(dataId, out _);
        }
    }
}
