/*
 * Presents the part of a parent mapper under a sub-path as a mapper of its own. Ids given to
 * reads, writes and child lookups are joined onto the relative path before reaching the parent,
 * while GetFullDataPath joins them onto the full path. It registers itself as a change callback on
 * the parent when constructed and re-sends only the changes that fall under the full path, with
 * their ids made relative.
 */
namespace Seldavio.Data.Impl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Seldavio.Data.Contract;
    using Seldavio.Toolbox;
    using Seldavio.Toolbox.Collections;

    public sealed class SubPathDataValueMapperEx : DataValueMapperBase, IDataValueMapperEx, IDataChangedCallback
    {
        private readonly IDataValueMapperEx parent;
        private readonly DataId path;

        private readonly DataId fullPath;

        public SubPathDataValueMapperEx(IDataValueMapperEx parent, DataId relativePath, DataId fullPath)
        {
            this.parent = parent;
            this.path = relativePath;
            this.fullPath = fullPath;
            parent.RegisterCallback(this);
        }

        IImmutableDataManager IDataValueMapperEx.ImmutableDataManager => parent.ImmutableDataManager;

        /// <summary>
        /// Passes the parent's result through as is.
        /// </summary>
        public IReadOnlyList<DataId> GetChildren(DataId dataId)
        {
            var childIds = this.parent.GetChildren(DataId.Join(this.path, dataId));
            return childIds;
        }

        protected override void SetValue(IReadOnlyList<DataValue> values)
        {
            parent.SetUntyped(CollectionUtil.EnsureList(values.Select(x => new DataValue(DataId.Join(this.path, x.Id), x.Type, x.Value))));
        }

        protected override bool TryGetValue(DataId id, Type type, out object value)
        {
            value = parent.GetUntyped(
                    DataId.Join(this.path, id),
                    type,
                    out var success);

            return success;
        }

        public override DataId GetFullDataPath(DataId dataId)
        {
            return DataId.Join(this.fullPath, dataId);
        }

        void IDataChangedCallback.DataChanged(IDataChangeArgument arguments)
        {
            var changes = new List<IDataValueDelta>();
            foreach (var change in arguments.Changes)
            {
                // Filtering uses the full path, not the relative path used for reads and writes;
                // newPath is the id handed on to listeners.
                if (change.Id.IsSubpathOf(fullPath, out var newPath))
                {
                    changes.Add(new DataValueDelta(newPath, change.Type, change.Previous, change.Next));
                }
            }

            // No event is sent when none of the changes fall under the full path.
            if (changes.Count > 0)
                SendEvent(new DataChangeArgument(changes, arguments.ChangedBy, arguments.Source));
        }
    }
}
