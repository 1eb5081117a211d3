/*
 * Supplies the menu for one risk measure inside its parent list: delete, four move commands and
 * one change-type command per measure type. GetItems builds these items only for the risk-measures
 * menu context. Each item wraps a lambda that acts on the IRiskMeasureMenuContext given when it is
 * chosen. The type items go in the one group that GetMenuGroups reports. Move commands renumber
 * the list's Index values first, then clamp at the ends, so moving past the first or last slot
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.UserFunctions;

namespace Seldavio.Risks.Editor
{
    [AutoRegister]
    public sealed partial class RiskMeasureMenuProvider : IWpfMenuProvider<IRiskMeasureMenuContext>, IMenuGroupProvider
    {
        /// <summary>
        /// Serves as the provider id and as the first part of the change-type group's id.
        /// </summary>
        private const string ID = nameof(RiskMeasureMenuProvider);
        string IProvider.ProviderId => ID;

        /// <summary>
        /// No default action is ever offered for a measure menu.
        /// </summary>
        ITryResult<IWpfMenuAction> IWpfMenuProvider<IRiskMeasureMenuContext>.GetDefaultAction(ApplicationMenuContextId applicationMenuContext, IRiskMeasureMenuContext dataContext)
        {
            return TryResult<IWpfMenuAction>.Fail;
        }

        IReadOnlyList<IWpfMenuItem<IRiskMeasureMenuContext>> IWpfMenuProvider<IRiskMeasureMenuContext>.GetItems(ApplicationMenuContextId applicationMenuContext)
        {
            var returner = new List<IWpfMenuItem<IRiskMeasureMenuContext>>();

            // Any other menu context gets an empty list.
            if (ApplicationMenuContextIdComparer.Instance.Equals(applicationMenuContext, CommonApplicationContext.RISK_MEASURES))
            {
                returner.Add(new MenuItem("Radera".ToTranslatable(), 100, c => c.ParentCollection.Remove(c.Measure)));
                returner.Add(new MenuItem("Flytta längst upp".ToTranslatable(), 200, c => Move(c, MoveType.Top)));
                returner.Add(new MenuItem("Flytta upp".ToTranslatable(), 300, c => Move(c, MoveType.Up)));
                returner.Add(new MenuItem("Flytta ner".ToTranslatable(), 400, c => Move(c, MoveType.Down)));
                returner.Add(new MenuItem("Flytta längst ner".ToTranslatable(), 500, c => Move(c, MoveType.Bottom)));

                // Type items follow the move items. For example, the third type listed after
                // Unspecified gets order 600 + 2 * 100 = 800.
                const int baseMeasureTypeOrder = 600;
                int i = 0;
                foreach (MeasureType type in EnumUtil.GetValues<MeasureType>().Where(x => x != MeasureType.Unspecified))
                {
                    // The foreach variable is new on each pass, so each lambda sets its own type.
                    // Passing that type also hides the item when the measure already has it.
                    returner.Add(new MenuItem(type.GetName(), baseMeasureTypeOrder + (i++ * 100), c => c.Measure.Type = type, type, CHANGE_TYPE_GROUP.Id));
                }
            }

            return returner;
        }

        IReadOnlyList<WpfMenuGroup> IMenuGroupProvider.GetMenuGroups()
        {
            return CollectionUtil.ToSingleElementArray(CHANGE_TYPE_GROUP);
        }

        private sealed partial class MenuItem : WpfMenuItemBase<IRiskMeasureMenuContext>
        {
            private Action<IRiskMeasureMenuContext> action;
            /// <summary>
            /// When null, the item is always Enabled; when set, it is Hidden for a measure whose
            /// Type already equals it.
            /// </summary>
            private MeasureType? typeRequiredToBeVisible;

            /// <summary>
            /// True because GetVisibility depends on the current measure's type.
            /// </summary>
            public override bool IsDataContextSensitive => true;

            /// <summary>
            /// Runs the stored action synchronously when invoked and returns a Deferred that
            /// already holds an empty value.
            /// </summary>
            public override ITryResult<IWpfMenuAction> GetAction(IRiskMeasureMenuContext dataContext)
            {
                return TryResult<IWpfMenuAction>.GetSuccess(new WpfMenuAction(() =>
                {
                    action(dataContext);
                    return new Deferred<ZenonEmpty>(ZenonEmpty.Empty);
                }));
            }

            /// <summary>
            /// With a null context, or an item with no required type, the item is Enabled.
            /// Otherwise it is Hidden only when the measure's type matches, so the change-type
            /// entry for the current type disappears.
            /// </summary>
            public override WpfMenuVisibilityEnum GetVisibility(IRiskMeasureMenuContext dataContext)
            {
                return dataContext == null || typeRequiredToBeVisible == null || typeRequiredToBeVisible != dataContext.Measure.Type
                           ? WpfMenuVisibilityEnum.Enabled
                           : WpfMenuVisibilityEnum.Hidden;
            }
        }

        private enum MoveType
        {
            Up,
            Down,
            Top,
            Bottom
        }

        /// <summary>
        /// Holds every change-type item; sortOrder 10000 is its position among menu groups.
        /// </summary>
        private static readonly WpfMenuGroup
            CHANGE_TYPE_GROUP = new WpfMenuGroup(
                new MenuGroupId(ID, "changeType"),
                "Ändra typ".ToTranslatable(),
                null,
                MenuGroupId.Empty,
                sortOrder: 10000);

        /// <summary>
        /// Clamps the target slot into 0 to Count-1. For example, with five measures, Down on the
        /// one at index 4 gives Min(4, 5) = 4, which equals the current index and returns without
        /// moving.
        /// </summary>
        private static void Move(IRiskMeasureMenuContext c, MoveType moveType)
        {
            // Make sure that we have the same order as indexes first
            foreach (var e in c.ParentCollection.WithIndex())
            {
                // Each measure's Index becomes its position, so the values run 0 to Count-1 in
                // list order before anything moves.
                e.Item.Index = e.Index;
            }

            // The position comes from the list itself, not from the measure's Index property.
            int currentIndex = c.ParentCollection.IndexOf(c.Measure);
            int newIndex;
            switch (moveType)
            {
                case MoveType.Up:
                    newIndex = Math.Max(0, currentIndex - 1);
                    break;

                case MoveType.Down:
                    newIndex = Math.Min(c.ParentCollection.Count - 1, currentIndex + 1);
                    break;

                case MoveType.Top:
                    newIndex = 0;
                    break;

                case MoveType.Bottom:
                    newIndex = c.ParentCollection.Count - 1;
                    break;

                default:
                    // Only reachable with a MoveType value outside the four declared members.
                    throw new ArgumentOutOfRangeException(nameof(moveType), moveType, null);
            }

            // Skips the move when the measure is already at the target, such as Up or Top on the
            // first item.
            if (newIndex == currentIndex)
            {
                return;
            }

            c.ParentCollection.MoveToIndex(c.Measure, newIndex);
        }
    }
}
