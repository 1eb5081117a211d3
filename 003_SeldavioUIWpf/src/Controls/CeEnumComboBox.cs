/*
 * Specializes the key-based combo box for an enum. Each value's key is its ToString name, and keys
 * coming back from the base class are parsed into enum values before they reach the callback or
 * the Value getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Collections;

namespace Seldavio.UI.Wpf.Controls;

public sealed class CeEnumComboBox<T> : CeComboBox
    where T : struct, Enum
{
    /// <summary>
    /// Icons are shown only when a bitmap factory is given, and every item is created enabled.
    /// </summary>
    public CeEnumComboBox(IEnumerable<T> values, T initialValue, Func<T, string> getName, Func<T, System.Windows.Media.Imaging.BitmapSource>? getBitmapSource, Action<T> callback) :
        base(
            GetComboItems(values, getName, getBitmapSource),
            getBitmapSource != null,
            GetKey(initialValue),
            s => callback(EnumUtil.Parse<T>(s)))
    {
    }

    public T Value
    {
        get { return EnumUtil.Parse<T>(SelectedKey); }
        set { SelectedKey = GetKey(value); }
    }

    /// <summary>
    /// For example, a value named Low gets the key "Low".
    /// </summary>
    private static string GetKey(T value)
    {
        return value.ToString();
    }

    private static IReadOnlyList<IComboItem> GetComboItems(IEnumerable<T> values, Func<T, string> getName, Func<T, System.Windows.Media.Imaging.BitmapSource>? getBitmapSource)
    {
        return values
            .Select(x => new ComboItem(x, getName(x), getBitmapSource?.Invoke(x), false))
            .EnsureList();
    }

    private sealed record ComboItem(T Value, string Text, System.Windows.Media.Imaging.BitmapSource? Icon, bool IsDisabled = false)
        : IComboItem
    {
        public string Key { get { return GetKey(Value); } }
    }
}
