using Seldavio.Data.Contract;
using System;
using System.Collections.Generic;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio.UI.Wpf.GenericForms
{
    public interface IFormBuilderSection
    {
        IFormBuilderSection AppendParagraph(
            TString? title,
            Func<bool> getIsVisible, 
            ParagraphOptions paragraphOptions = ParagraphOptions.None);
        IFormBuilderSection AppendReadonlyField(
            TString? title,
            Func<string> getValue,
            bool hideWhenEmpty = false);
        IFormBuilderSection AppendReadonlyField(
            TString? title,
            Func<string> getValue,
            Func<bool> getIsVisible);
        IFormBuilderSection AppendTextbox(
            TString? title,
            Func<string> getValue,
            Action<string> setValue,
            Func<bool> getIsVisible);
        IFormBuilderSection AppendCheckbox(
            TString? title,
            TString? text,
            AccessTypeEnum accessType,
            Func<bool> getValue,
            Action<bool> setValue,
            Func<bool> getIsVisible);
        IFormBuilderSection AppendDropdown(
            TString? title,
            IReadOnlyList<IComboItem> comboItems,
            AccessTypeEnum accessType,
            Func<string> getValue,
            Action<string> setValue,
            Func<bool> getIsVisible);
    }
}
