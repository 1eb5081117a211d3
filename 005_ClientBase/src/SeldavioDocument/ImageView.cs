/*
 * Holds an image reference as a data id plus a rotation, and compares such views by value.
 * ImageView is a mutable holder with a serializer constructor, a parameterless one and a copy
 * constructor from any IImageView. ImageViewComparer is one shared instance that checks rotation,
 * data id and, where present, a collection item id.
 */
using System;

using Seldavio.Data.Contract;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Serialization;


namespace Seldavio.Document.Model.SeldavioDocument
{
    public sealed class ImageView : IImageView
    {
        [BinarySerializerConstructor]
        public ImageView(ImmutableDataId dataId, ImageRotationEnum rotation)
        {
            DataId = dataId;
            Rotation = rotation;
        }

        public ImageView() { }

        public ImageView(IImageView source) : this(source.DataId, source.Rotation) { }

        public ImmutableDataId DataId { get; set; }

        public ImageRotationEnum Rotation { get; set; }
    }


    public sealed class ImageViewComparer : EqualityComparerBase<IImageView>
    {
        public static readonly ImageViewComparer Instance = new ImageViewComparer();

        private ImageViewComparer() : base(null) { }


        /// <summary>
        /// Two views with the same image and rotation still differ when they are collection items
        /// whose mappers carry different ids; a view without such a mapper yields a null id.
        /// </summary>
        protected override bool
        AreNonNullEqual(IImageView x, IImageView y) =>
        x.Rotation == y.Rotation &&
        ImmutableDataIdComparer.Instance.Equals(x.DataId, y.DataId) &&
        String.Equals(GetId(x), GetId(y));

        /// <summary>
        /// The id is left out of the hash, so views equal under AreNonNullEqual still get the same
        /// hash code.
        /// </summary>
        protected override int
        GetNonNullHashCode(IImageView obj) =>
        ImmutableDataIdComparer.Instance.GetHashCode(obj.DataId) ^ (int)obj.Rotation;

        private static string? GetId(IImageView item)
        {
            if (item is IPropertyAccessInstance pai)
            {
                if (pai.Mapper is ICollectionItemDataMapper c)
                {
                    return c.Id;
                }
            }


            return null;
        }
    }
}
