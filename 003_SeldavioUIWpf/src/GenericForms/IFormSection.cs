/*
 * A titled group of form fields with its own visibility. It raises property-change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.GenericForms
{
    public interface IFormSection :
        INotifyPropertyChanged
    {
        bool Visible { get; }
        TString? Title { get; }
        IReadOnlyList<IFormField> Fields { get; }
    }
}
