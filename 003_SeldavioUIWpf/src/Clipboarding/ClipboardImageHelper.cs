/*
 * Reads images from the clipboard in a fixed priority order: first the custom "SELDAVIO_IMAGE"
 * byte format, then the standard bitmap format, and only when neither gives a bitmap, dropped file
 * paths. Both bitmap paths decode through the registered IImageEncoderService. AppendFromClipboard
 * feeds each result back through the encoder, stores the bytes in the immutable data manager and
 * adds an image view that refers to them. Writing to the clipboard uses only the standard image
 * format.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Seldavio.Data.Contract;
using Seldavio.Data.Impl;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;

namespace Seldavio.UI.Wpf.Clipboarding
{
    public static class ClipboardImageHelper
    {
        #region Fields

        /// <summary>
        /// The same name is used by the read and the presence check; SetImageToClipboard never
        /// writes this format, so these bytes come only from other writers.
        /// </summary>
        private const string CLIPBOARD_IMAGE_KEY = "SELDAVIO_IMAGE";

        #endregion

        #region Static

        /// <summary>
        /// Returns one bitmap from the clipboard's image data, or else one bitmap per usable
        /// dropped file, or an empty list when nothing matches.
        /// </summary>
        public static IReadOnlyList<BitmapSource> ClipboardToBitmapSourceList()
        {
            List<BitmapSource> result = new();

            // GetDataFormat registers the name on first use and returns the existing entry
            // afterwards, so repeated calls are harmless.
            DataFormat _dataFormat = DataFormats.GetDataFormat(CLIPBOARD_IMAGE_KEY);


            BitmapSource? _bitmapSource = null;
            IDataObject _dataObj = Clipboard.GetDataObject();

            IImageEncoderService _encoder = SeldavioServices.Get<IImageEncoderService>();
            if (Clipboard.ContainsData(_dataFormat.Name))
            {
                // Only a byte[] payload is decoded; any other payload type leaves the bitmap null,
                // so the standard image check below runs.
                if (_dataObj.GetData(_dataFormat.Name) is byte[] _buffer)
                {
                    _bitmapSource = _encoder.FromBytes(_buffer);
                }
            }

            // Reached only when the custom format was absent or produced no bitmap.
            if (_bitmapSource == null && Clipboard.ContainsImage())
            {
                BitmapSource? _bitmapSource2 = Clipboard.GetImage();
                if (_bitmapSource2 != null)
                {
                    // The clipboard bitmap goes through an encode and decode round trip, so it
                    // comes from the same FromBytes path as the custom format.
                    _bitmapSource = _encoder.FromBytes(_encoder.ToBytes(_bitmapSource2));
                }
            }

            if (_bitmapSource != null)
            {
                result.Add(_bitmapSource);
            }
            else if (_bitmapSource == null && _dataObj.GetDataPresent(DataFormats.FileDrop))
            {
                if (_dataObj.GetData(DataFormats.FileDrop) is string[] _paths)
                {
                    if (!CollectionUtil.IsNullOrEmpty(_paths))
                    {
                        // Paths that no longer exist or fail IsKnownImageFormat are skipped
                        // silently, so a drop of only text files gives an empty list.
                        foreach (string _path in _paths.Where(x => File.Exists(x) && x.IsKnownImageFormat()))
                        {
                            try
                            {
                                // A file that fails to load ends the whole call with its
                                // exception, and bitmaps already collected are not returned.
                                BitmapImage _image = new(new(_path));
                                result.Add(_image);
                            }
                            catch (IOException)
                            {
                                throw;
                            }


                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the same three sources as ClipboardToBitmapSourceList, but a true result does not
        /// promise bitmaps: a file drop with no image files returns true here and an empty list
        /// there.
        /// </summary>
        public static bool ClipboardContainsImages()
        {
            IDataObject _dataObj = Clipboard.GetDataObject();
            DataFormat _dataFormat = DataFormats.GetDataFormat(CLIPBOARD_IMAGE_KEY);
            return _dataObj.GetDataPresent(DataFormats.FileDrop)
                || Clipboard.ContainsImage()
                || _dataObj.GetDataPresent(_dataFormat.Name);
        }

        /// <summary>
        /// For each bitmap, the bytes are stored in the data manager before the view that refers to
        /// their id is added. Each view starts with no rotation.
        /// </summary>
        public static void AppendFromClipboard(this IObservableCollection<IImageView> images, IImmutableDataManager immutableDataManager)
        {
            IReadOnlyList<BitmapSource> _bitmaps = ClipboardToBitmapSourceList();

            IImageEncoderService _encoder = SeldavioServices.Get<IImageEncoderService>();

            foreach (BitmapSource _bmp in _bitmaps)
            {
                byte[] _buffer = _encoder.ToBytes(_bmp);
                // The id is derived from the encoded buffer, and the same buffer is handed to the
                // manager under that id.
                ImmutableDataId _id = ImmutableDataId.GetId(_buffer);
                immutableDataManager.Add(_id, new ByteArrayImmutableDataReader(_buffer));

                IImageView _imageView = images.New();
                _imageView.DataId = _id;
                _imageView.Rotation = ImageRotationEnum.None;
                images.Add(_imageView);
            }
        }
        /// <summary>
        /// Only the standard image format is set, so a later read takes the ContainsImage branch
        /// and its re-encoding.
        /// </summary>
        public static void SetImageToClipboard(BitmapSource bmp)
        {
            Clipboard.SetImage(bmp);
        }

        public static void ToClipboard(this BitmapSource bmp)
        {
            SetImageToClipboard(bmp);
        }


        #endregion
    }
}
