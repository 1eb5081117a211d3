/*
 * Exposes a form editor as a WPF element that can be retranslated and disposed.
 */
using Seldavio.UI.Wpf.Globalization;
using System;
using System.Windows;

namespace Seldavio.UI.Wpf.Controls
{
    public interface IFormEditorControl :
        ITranslatableContent, IDisposable
    {
        FrameworkElement Element { get; }
    }
}
