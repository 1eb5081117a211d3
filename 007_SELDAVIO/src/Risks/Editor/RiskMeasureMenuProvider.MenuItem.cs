/*
 * Builds the risk measure menu item: its base gets the text, group, sort order and an empty
 * TString, and the item keeps the action to run on a menu context. The short constructor passes no
 * required measure type and MenuGroupId.Empty.
 */
using System;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.UserFunctions;

namespace Seldavio.Risks.Editor
{
    public sealed partial class RiskMeasureMenuProvider
    {
        private sealed partial class MenuItem
        {
            public MenuItem(TString text, int sortOrder, Action<IRiskMeasureMenuContext> action)
                : this(text, sortOrder, action, null, MenuGroupId.Empty)
            {
            }

            public MenuItem(TString text, int sortOrder, Action<IRiskMeasureMenuContext> action, MeasureType? typeRequiredToBeVisible, MenuGroupId groupId)
                : base(text, groupId, sortOrder, TString.Empty)
            {
                this.action = action;
                this.typeRequiredToBeVisible = typeRequiredToBeVisible;
            }
        }
    }
}
