using System.Collections.Generic;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Printing.Four.Settings;
using Seldavio.Services;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;

namespace Seldavio.Printing.Four.Templates;

/// <summary>
/// Det som utskrifterna delar: sidhuvud och sidfot ur dokumentets uppgifter, utskriftsinställningarna (sparade per utskrift) och färger.
/// </summary>
public static class PrintTemplateHelper
{
    private const string LOGO_RESOURCE = "Seldavio.Resources.images.cedoclogo.png";

    /// <summary>
    /// PageHeader may be null, but PageFooter is always set. Images holds the pictures that header
    /// and footer refer to, and the caller must add them to the document's image list.
    /// </summary>
    public sealed record HeaderAndFooter(PrintPageHeaderFooter? PageHeader, PrintPageHeaderFooter PageFooter, IReadOnlyList<PrintImageData> Images);

    /// <summary>
    /// Sidhuvud med dokumentets logga, id, utfärdare, datum, maskintyp, maskinnummer och revision; sidfot som bedömningsunderlagets.
    /// </summary>
    public static HeaderAndFooter GetHeaderAndFooter(IEditorContent editorContent, ITranslator translator, string title, ILicenseService licenseService, IPrintSettingsPage printSettings)
    {
        var doc = editorContent.Document;
        var images = new List<PrintImageData>();

        // The header carries the document's own logo. Its image, if there is one, is collected so
        // the caller can add it to the document's images.
        var header = PrintPageHeaderFooter.GetDefaultHeader(translator, GetDocumentLogo(editorContent), doc.DocumentId, doc.Revision, doc.Issuer, doc.Date, doc.MachineType, doc.MachineNo, printSettings, out var headerImageData);
        if (headerImageData is not null)
            images.Add(headerImageData);

        // The footer carries the application logo and version. The licensee company is an empty
        // string when the license state or its licensee info is null.
        var footer = PrintPageHeaderFooter.GetDefaultFooter(translator, GetLogoImage(), ApplicationConstants.APPLICATION_VERSION,
            licenseService.GetState()?.LicenseeInfo?.Company ?? string.Empty, title, printSettings, out var footerImageData);
        if (footerImageData is not null)
            images.Add(footerImageData);

        return new HeaderAndFooter(header, footer, images);
    }

    // Dokumentets egen logga (huvuddatan), som den är lagrad; null när dokumentet saknar logga
    private static byte[]? GetDocumentLogo(IEditorContent editorContent)
    {
        var id = editorContent.Document.LogoImage?.DataId;
        // There is no logo unless the document has a non-empty data id and the editor content has
        // a data manager.
        if (id is null || string.IsNullOrEmpty(id.Id) || editorContent.ImmutableDataManager is null)
            return null;

        var reader = editorContent.ImmutableDataManager.TryGetReader(id);
        // A failed read also gives no logo rather than an error, and the header is then built
        // without one.
        return reader.Success ? reader.Value.ToByteArray() : null;
    }

    /// <summary>
    /// Visar inställningsfönstret med de senast använda inställningarna för <paramref name="settingsKey"/> och sparar de valda.
    /// </summary>
    public static IDeferred<ITryResult<FlexiblePrintDocumentSettings>> GetSettings(string settingsKey, IUserHostVariableService userHostVariableService, IUITranslator translator, DefaultPrintSettingsWindow.SettingFlag showSettings)
    {
        var r = new Deferred<ITryResult<FlexiblePrintDocumentSettings>>();
        // Falls back to the base defaults when nothing is stored under the key yet.
        var settings = userHostVariableService.GetObjectOrDefault(settingsKey, () => FlexiblePrintDocumentSettings.Default);
        var win = new DefaultPrintSettingsWindow(translator, userHostVariableService, settings, showSettings);

        win.Closed += (s, e) => r.Complete(win.Result);
        win.ShowDialog();

        // Only a successful result is saved, so closing the window without OK keeps the previously
        // stored settings.
        r.AddCallback(res => { if (res.Success) userHostVariableService.SetObject(settingsKey, res.Value); });

        return r;
    }

    /// <summary>
    /// SELDAVIO-loggan i sidfoten (samma resurs som <see cref="SeldavioLogo"/> visar), läst utan WPF.
    /// </summary>
    public static byte[] GetLogoImage()
    {
        using var stream = typeof(PrintTemplateHelper).Assembly.GetManifestResourceStream(LOGO_RESOURCE);
        // A missing resource gives an empty array, never null, so the footer always receives a
        // byte array.
        return stream is null ? new byte[0] : Seldavio.Toolbox.Binary.BinaryUtil.ReadAllBytes(stream);
    }

    /// <summary>
    /// Alpha is dropped, because the print color takes only red, green and blue.
    /// </summary>
    public static PrintColor ToPrintColor(this System.Windows.Media.Color color) => new PrintColor(color.R, color.G, color.B);
}
