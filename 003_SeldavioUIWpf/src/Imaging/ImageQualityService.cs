/*
 * Reads the image size limit from the "imageSettings" integer setting and returns fixed values for
 * the DPI and JPEG quality.
 */
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using System.Windows;

namespace Seldavio.UI.Wpf.Imaging
{
    [AutoRegister]
    [FixLater("should be configurable?")]
    public sealed class ImageQualityService : IImageQualityService
    {
        ISettingsDataService rw;
        public ImageQualityService(ISettingsDataService settingsDataService)
        {
            rw = settingsDataService;
        }
        
        /// <summary>
        /// Setting 1 gives 1920x1080, 2 gives 1024x600 and 3 gives 500x250. A missing or unreadable
        /// setting, or any other value, falls back to 1024x600.
        /// </summary>
        Size IImageQualityService.GetImageMaxSize()
        {
            var res = rw.GetObject<int>("imageSettings");
            if (!res.Success)
                return new (1024, 600);
            switch (res.Value)
            {
                case 1:
                    return new Size(1920, 1080);
                case 2:
                    return new(1024, 600);
                case 3:                
                    return new (500, 250);
                default:
                    return new (1024, 600);
            }
        }

        /// <summary>
        /// Always returns the constant 70, whatever the settings hold.
        /// </summary>
        int IImageQualityService.GetJpegQualityLevel() => JPEG_QUALITY;

        double IImageQualityService.GetDPI() => DEFAULT_DPI;

        /// <summary>
        /// This is the same DPI that EmptyIcon uses for its bitmaps.
        /// </summary>
        public const double DEFAULT_DPI = 192;

        [FixLater("there are two default sizes for images...")]
        const int JPEG_QUALITY = 70;
    }
}
