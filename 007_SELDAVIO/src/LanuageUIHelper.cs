/*
 * Turns a language into a WPF pack URI for a flag image in the Seldavio assembly's
 * Resources/images folder, and loads that URI as a bitmap.
 */
using System;
using System.Windows.Media.Imaging;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;


namespace Seldavio
{
    [Seldavio.Toolbox.WorkInProgress.RefactorNote("namespace matchar inte sökvägen till denna fil")]
    public static class LanuageUIHelper
    {
        public static Uri GetFlagUri(LanguageEnum lang)
        {
            // The legacy code is upper-cased, so a code xx resolves to flag_XX.png.
            return new Uri($"pack://application:,,,/Seldavio;component/Resources/images/flag_{LanguageHelper.GetLegacyLanguageCode(lang).ToUpper()}.png", UriKind.RelativeOrAbsolute);
        }
        public static BitmapSource GetFlag(LanguageEnum lang)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = GetFlagUri(lang);
            bitmap.EndInit();
            return bitmap;
        }
    }
}
