using System.Windows.Media.Imaging;

namespace Seldavio.UI.Wpf.Controls;

/// <summary>
/// Reprezentuje položku v kombo boxu různých výčtů. Obsahuje id a název a případě volitelně ikonu.
/// </summary>
/// <param name="Key">Lze použít například pro identifikaci v seznamu.</param>
/// <param name="Text">Obsahuje text zobrazený v seznamu.</param>
/// <param name="Icon">Obsahuje ikonu zobrazený v seznamu.</param>
/// <param name="IsDisabled">Indikuje, jestli je položka zakázána.</param>
public sealed record ComboItem(string Key, string Text, BitmapSource? Icon = null, bool IsDisabled = false) : IComboItem;
