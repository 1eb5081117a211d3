using System.Windows;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.Imaging
{
    /// <summary>
    /// Manages the image quality, such as the maximum size and JPEG quality level.
    /// </summary>
    [Simplify("Det finns bara en implementation av denna, och den är hårdkodad (att ha den konfigurerbar\r\n                " +
        "är enda bra skälet att göra den till en egen tjänst). Så, jag föreslår att vi gör om dem\r\n                " +
        "till konstanter i en statisk klass. Dessutom kan vi ta bort GetJpegQualityLevel, vi använder\r\n                " +
        "bara Png")]
    [SingletonService]
    public interface IImageQualityService
    {
        /// <summary>
        /// Retrieves the maximum size of the image.
        /// </summary>
        /// <returns>The maximum size of the image.</returns>
        Size GetImageMaxSize();

        /// <summary>
        /// Retrieves the JPEG quality level.
        /// </summary>
        /// <returns>The JPEG quality level as an integer value between 0 and 100 where 0 is the worst and 100 the lossless, self-evident, level.</returns>
        int GetJpegQualityLevel();

        /// <summary>
        /// Retrieves the dots per inch (DPI) of the image.
        /// </summary>
        /// <returns>The DPI of the image.</returns>
        double GetDPI();
    }
}
