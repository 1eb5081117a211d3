namespace Seldavio.Services.Printing;

/// <summary>
/// Settings about the pages of the print body.
/// </summary>
public sealed record PrintSettingsPage(
    PrintPageSetup PageSetup,
    bool HideHeader,
    bool HideFooter
) : IPrintSettingsPage;
