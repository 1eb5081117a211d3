/*
 * A fluent builder for one form section. Each Append method adds a field and returns a builder
 * section, so calls can be chained.
 */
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
        /// <summary>
        /// A field reads its value through a read delegate and writes it through a write delegate.
        /// A visibility callback decides whether it is shown.
        /// </summary>
        IFormBuilderSection AppendParagraph(
            TString? label,
            Func<bool> visibleFunc, 
            ParagraphOptions options = ParagraphOptions.None);
        /// <summary>
        /// Paragraphs take no read delegate and show only their label.
        /// </summary>
        IFormBuilderSection AppendReadonlyField(
            TString? label,
            Func<string> readFunc,
            bool hideWhenEmpty = false);
        /// <summary>
        /// The first overload can hide the field when its read value is empty. This overload takes
        /// an explicit visibility callback instead.
        /// </summary>
        IFormBuilderSection AppendReadonlyField(
            TString? label,
            Func<string> readFunc,
            Func<bool> visibleFunc);
        IFormBuilderSection AppendTextbox(
            TString? label,
            Func<string> readFunc,
            Action<string> writeAction,
            Func<bool> visibleFunc);
        /// <summary>
        /// The checkbox reads and writes booleans, while textboxes and dropdowns use strings. An
        /// access type and optional text are given as well.
        /// </summary>
        IFormBuilderSection AppendCheckbox(
            TString? label,
            AccessTypeEnum accessType,
            Func<bool> readFunc,
            Action<bool> writeAction,
            Func<bool> visibleFunc,
            TString? text = null);
        /// <summary>
        /// The dropdown offers the given combo items and reads and writes its selection as a
        /// string.
        /// </summary>
        IFormBuilderSection AppendDropdown(
            TString? label,
            IReadOnlyList<IComboItem> entries,
            AccessTypeEnum accessType,
            Func<string> readFunc,
            Action<string> writeFunc,
            Func<bool> visibleFunc);
    }
}
