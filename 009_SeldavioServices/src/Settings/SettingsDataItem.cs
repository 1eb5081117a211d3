namespace Seldavio.Services.Settings
{
    /// <summary>
    /// A settings data item.
    /// </summary>
    public sealed record SettingsDataItem(
        string Key,
        string Value
        );
}
