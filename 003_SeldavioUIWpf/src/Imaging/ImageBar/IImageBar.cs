/*
 * A disposable, translatable image strip exposed as a WPF element. It has a paste target, file
 * import and a read-only switch.
 */
using Seldavio.UI.Wpf.Globalization;
using System;
using System.Windows;

namespace Seldavio.UI.Wpf.Imaging.ImageBar
{
    public interface IImageBar : ITranslatableContent, IDisposable
    {
        FrameworkElement Element { get; }
        IImagePasteTarget ImagePasteTarget { get; }
        /// <summary>
        /// The filename may be null. showError chooses whether a failure is reported.
        /// </summary>
        void AddImageFromFile(string? filename, bool showError);
        bool IsReadOnly { get; set; }
    }
}
