/*
 * Exposes one switch that turns on DevExpress's legacy default application theme.
 */
namespace Seldavio.Printing.DevExpressPdf;

public static class DevExpressUtils
{
    public static void UseLegacyDefaultTheme() => DevExpress.Xpf.Core.ApplicationThemeHelper.UseLegacyDefaultTheme = true;
}
