/*
 * Shows a bold, wrapping title whose text is bound to MachineType, so it displays that property of
 * whatever object is the control's DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio;

/// <summary>
/// Rubriken överst i huvuddatan: dokumentets maskintyp.
/// </summary>
public sealed class MainHeader : UserControl
{
    public MainHeader()
    {
        var tbTitle = new TextBlock { FontSize = 20, FontWeight = FontWeights.Bold, Margin = new Thickness(4, 8, 4, 8), TextWrapping = TextWrapping.Wrap };
        tbTitle.SetBinding(TextBlock.TextProperty, new Binding(nameof(ISeldavioDocument.MachineType)));
        Content = tbTitle;
    }
}
