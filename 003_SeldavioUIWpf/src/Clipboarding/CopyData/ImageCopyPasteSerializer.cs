/*
 * Converts an image view to bytes for copy and paste, and back again. Serialize packs the view's
 * data id, rotation and image bytes into the private Model record with BinarySerializer. Populate
 * unpacks that record, gives the bytes to the immutable data manager when needed, and then sets
 * the view's id and rotation.
 */
using System;
using Seldavio.Data.Contract;
using Seldavio.Data.Impl;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using Seldavio.UI.Wpf.ReadModel;

namespace Seldavio.UI.Wpf.Clipboarding.CopyData
{
    [AutoRegister]
    public sealed class ImageCopyPasteSerializer : ICopyPasteSerializer<IImageView>
    {
        private sealed record Model(ImmutableDataId DataId, ImageRotationEnum Rotation, byte[] ImageData);

        public ImageCopyPasteSerializer()
        {
        }

        void ICopyPasteSerializer<IImageView>.Populate(IImmutableDataManager immutableDataManager, IImageView instance, byte[] data)
        {
            if(data.IsNullOrEmpty() is false)
            {
                var model = BinarySerializer.FromBytes<Model>(data);
                if (model is not null)
                {
                    // Bytes are added only when both the id and the data are present and the
                    // manager has no reader for that id yet. An id it already knows keeps its
                    // current reader.
                    if (model.DataId.IsNullOrEmpty() is false &&
                        model.ImageData.IsNullOrEmpty() is false &&
                        immutableDataManager.TryGetReader(model.DataId).Success is false)
                    {
                        immutableDataManager.Add(model.DataId, new ByteArrayImmutableDataReader(model.ImageData));
                    }
                    instance.DataId = model.DataId;
                    instance.Rotation = model.Rotation;
                }
            }
        }


        byte[] ICopyPasteSerializer<IImageView>.Serialize(IImmutableDataManager immutableDataManager, IImageView? instance)
        {
            if(instance is not null)
            {
                var imageData = instance.GetImageDataOrNull(immutableDataManager);
                var model = new Model(instance.DataId, instance.Rotation, imageData!);
                return BinarySerializer.ToBytes(model);
            }
            // A null view gives an empty array, which Populate ignores.
            return Array.Empty<byte>();
        }
    }
}
