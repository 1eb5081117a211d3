namespace Seldavio.Services.Printing;

/// <summary>
/// Settings for the main body font in print.
/// </summary>
/// <param name="FontScale">How much to scale the base font by.</param>
public sealed record PrintSettingsFont(float FontScale) : IPrintSettingsFont;
