using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Seldavio.UI.Wpf;
using System.Linq;

namespace Seldavio.Measures.Editor;

internal class Util
{
    /// <summary>
    /// This functions reuses existing UI elements as much as possible to reduce the performance impact of moving items around in the list when dealing with large amounts of elements.
    /// </summary>
    /// <typeparam name="T">Type of items to display</typeparam>
    /// <typeparam name="UIBlock">Type of UI elements</typeparam>
    /// <param name="stackPanel">Panel to display the UI elements in.</param>
    /// <param name="array">Array of items to be displayed</param>
    /// <param name="createBlockFunc">Function to create an UIElement to display an item</param>
    /// <param name="getItemOfBlock">Function to find the corresponding item to a given UIElement</param>
    public static void PopulateStackPanel<T, UIBlock>(StackPanel stackPanel, T[] array, Func<T, UIBlock> createBlockFunc, Func<UIBlock, T> getItemOfBlock, IEqualityComparer<T> comparer) where UIBlock : UIElement, IDisposable
    {
        var existingBlocks = stackPanel.GetChildren().OfType<UIBlock>().ToArray();
        T[] targetArray = (T[])array.Clone();
        // Rebuild only when the target is shorter than the existing blocks or differs from them in
        // order. For example, existing [a, b] with target [a, b, c] only appends c.
        if (targetArray.Length < existingBlocks.Length ||
            targetArray.Zip(existingBlocks, (m1, m2) => (m1, m2)).Any(x => !comparer.Equals(x.m1, getItemOfBlock(x.m2))))
        {
            // Keyed by item through the comparer, so two existing blocks whose items are equal
            // make ToDictionary throw.
            Dictionary<T, UIBlock> removedBlocks = existingBlocks.ToDictionary(x => getItemOfBlock(x), x => x, comparer);
            stackPanel.Children.Clear();
            foreach (T item in targetArray)
            {
                if (removedBlocks.TryGetValue(item, out UIBlock? uIElement))
                {
                    // Dropping the entry means a duplicate item later in the target gets a new
                    // block.
                    removedBlocks.Remove(item);
                    stackPanel.Children.Add(uIElement);
                }
                else
                {
                    stackPanel.Children.Add(createBlockFunc(item));
                }
            }
            // Blocks not reused are no longer in the panel, so they are disposed here.
            foreach (KeyValuePair<T, UIBlock> block in removedBlocks)
            {
                block.Value.Dispose();
            }
        }
        else
        {
            foreach (T item in targetArray.Skip(existingBlocks.Length))
            {
                stackPanel.Children.Add(createBlockFunc(item));
            }
        }
    }
}
