using Seldavio.Globalization;

namespace Seldavio.Services.Printing;

/// <summary>
/// Settings about the language in the print body.
/// </summary>
/// <param name="Language">Language to output document in.</param>
public sealed record PrintSettingsLanguage(LanguageEnum? Language) : IPrintSettingsLanguage;
