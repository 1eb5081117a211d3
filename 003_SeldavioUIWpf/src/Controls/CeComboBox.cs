/*
 * A combo box whose entries are horizontal panels tagged with a string key, each holding an
 * optional icon and a themed text label. Callers exchange the selection by key rather than by
 * index. The constructor preselects the given key, and afterwards every selection change is
 * reported to the callback as the selected key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls;

public class CeComboBox : ComboBox
{
    private readonly IReadOnlyList<StackPanelWithKey> items;

    public CeComboBox(IReadOnlyList<IComboItem> source,
        bool showIcons,
        string selectedKey,
        Action<string>? callback)
    {
        items = source.Select(x =>
        {
            StackPanelWithKey panel = new(x.Key)
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Left,
            };

            if (showIcons)
            {
                var image = new Image
                {
                    Stretch = Stretch.Uniform,
                    Width = 18,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Source = x.Icon
                };

                panel.Children.Add(image);
            }

            var label = new CeTextBlock(CeVisualElement.ComboBox, x.Text)
            {
                HorizontalAlignment = HorizontalAlignment.Left
            };

            panel.Children.Add(label);
            // Disabled entries are made non-clickable, non-focusable and disabled, and the
            // container style below carries this to the ComboBoxItem.
            panel.IsHitTestVisible = !x.IsDisabled;
            panel.Focusable = !x.IsDisabled;
            panel.IsEnabled = !x.IsDisabled;
            return panel;
        }).ToArray();

        Style itemStyle = new Style(typeof(ComboBoxItem));

        // The bindings have no explicit source, so they read IsEnabled from each container's data
        // context, which is the panel it holds. A disabled panel therefore yields a disabled item
        // at 0.5 opacity.
        System.Windows.Data.Binding enabledBinding = new Binding(nameof(IsEnabled));
        System.Windows.Data.Binding opacityBinding = new Binding(nameof(IsEnabled)) { Converter = new BooleanToOpacityConverter() };

        itemStyle.Setters.Add(new Setter(ComboBoxItem.IsEnabledProperty, enabledBinding));
        itemStyle.Setters.Add(new Setter(ComboBoxItem.OpacityProperty, opacityBinding));
        this.ItemContainerStyle = itemStyle;
        this.ItemsSource = items;

        // A key missing from the source leaves the box with no selection. The handler is attached
        // after this step, so the initial selection is not reported to the callback.
        var index = source.Select(x => x.Key).GetIndexOf(selectedKey);
        if (index != null)
        {
            this.SelectedIndex = index.Value;
        }
        this.MaxHeight = 28;

        this.SelectionChanged += (s, e) =>
        {
            callback?.Invoke(SelectedKey);
        };
    }

    public string SelectedKey
    {
        get
        {
            // Because no SelectedValuePath is set, SelectedValue is the selected panel itself.
            // With nothing selected, an empty string is returned.
            if (this.SelectedValue is StackPanelWithKey panel)
            {
                return panel.Key;
            }

            return string.Empty;
        }
        set
        {
            // An unknown key leaves the current selection unchanged.
            var index = items.Select(x => x.Key).GetIndexOf(value);
            if (index != null)
            {
                this.SelectedIndex = index.Value;
            }
        }
    }

    private sealed class StackPanelWithKey : StackPanel
    {
        private readonly string key;

        public StackPanelWithKey(string key)
        {
            this.key = key;
        }

        public string Key { get { return key; } }
    }
}
