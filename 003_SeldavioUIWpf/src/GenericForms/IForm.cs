using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.GenericForms
{
    /// <summary>
    /// Represents a form. Currently only used for "försäkran" forms. This model
    /// is ui technology agnostic for where data is displayed in editable "forms" (like on a bank).
    /// There are print versions of the model, and that is the primary use. The most usefull aspect,
    /// for reuse, is the many INotify-property-changed-dependencies.
    /// </summary>
    [Reuse("Den här typen används för att skapa formulär för försäkran, och var tänkt att användas även för kontrollrapporter och\r\n             " +
        "egentligen vilken typ av formulär som helst. Den skapar en UI-teknik-oberoende modell som där data kan visas och \r\n             " +
        "redigeras i 'formulär' (typ sådana man fyller i på banken). Det finns även färdig utskrift av IForm.\r\n             " +
        "Det man kanske ska kolla på ifall man vill återanvända i ett annat sammanhang är INotifyPropertyChanged-beroendet")]
    public interface IForm :
        INotifyPropertyChanged
    {
        /// <summary>
        /// Form-level visibility; sections and fields each have their own Visible, and all three
        /// raise PropertyChanged.
        /// </summary>
        bool Visible { get; }
        /// <summary>
        /// Title and SubTitle are nullable, so renderers must handle a form without headings.
        /// </summary>
        TString? Title { get; }
        TString? SubTitle { get; }
        IReadOnlyList<IFormSection> Sections { get; }
    }
}
