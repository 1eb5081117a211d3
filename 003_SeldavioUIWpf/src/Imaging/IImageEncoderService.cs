/*
 * A singleton that converts WPF bitmap sources to encoded bytes and back.
 */
using System.Windows.Media.Imaging;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Imaging
{
    [SingletonService]
    public interface IImageEncoderService
    {
        BitmapSource FromBytes(byte[] bytes);
        byte[] ToBytes(BitmapSource source);
    }
}
