/*
 * Indexes risk item headers by their schema header id and walks parent links from any header up
 * toward the root. The constructor builds the index once. GetPathToRoot then follows each header's
 * ParentId through that index, so the path stops at a header whose parent is empty or missing from
 * the supplied set.
 */
using System;
using System.Collections.Generic;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public sealed class RiskItemHeaderHelper
    {
        private readonly IReadOnlyDictionary<SchemaHeaderId, IRiskItemHeader> headersById;

        public RiskItemHeaderHelper(IEnumerable<IRiskItemHeader> headers)
        {
            headersById = CollectionUtil.ToDictionarySafe(headers, x => x.SchemaHeader.Id,
                x => x, IdComparer<SchemaHeaderId>.Instance);
        }

        public bool TryGetHeader(SchemaHeaderId id, out IRiskItemHeader header) => headersById.TryGetValue(id, out header);

        public IReadOnlyList<SchemaHeaderId> GetPathToRoot(IRiskItemHeader header)
        {
            var list = new List<SchemaHeaderId>();
            AppendPathRecursive(list, header, 1);
            return list;
        }

        private void AppendPathRecursive(List<SchemaHeaderId> target, IRiskItemHeader header, int stack)
        {
            const int maxStack = 100;
            // Depth cap: stack starts at 1, so at most 100 ids are added. A parent cycle such as
            // A→B→A throws here instead of recursing forever.
            if (stack > maxStack)
            {
                throw new Exception("Eternal loop?");
            }
            target.Add(header.SchemaHeader.Id);
            if (!header.SchemaHeader.ParentId.IsNullOrEmpty() && headersById.TryGetValue(header.SchemaHeader.ParentId, out var parent))
            {
                AppendPathRecursive(target, parent, stack + 1);
            }
        }
    }
}
