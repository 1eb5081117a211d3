/*
 * A singleton that creates an image bar from its controller.
 */
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Imaging.ImageBar
{
    [SingletonService]
    public interface IImageBarFactory
    {
        IImageBar Create(IImageBarController controller);
    }
}
