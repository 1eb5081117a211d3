/*
 * Shows or hides a measure plan risk source block according to whether the current filter lets its
 * risk source through.
 */
using Seldavio.UI.Wpf;

namespace Seldavio.Measures.Editor;

public sealed partial class MeasurePlanItemEditorFactory
{
    private sealed partial class MeasurePlanItemsBlockEditor
    {
        private sealed partial class RiskSourceBlock
        {
            /// <summary>Visas när filtret släpper fram riskkällan.</summary>
            public void UpdateVisibility()
            {
                // With no filter config, every block is shown.
                this.SetVisibility(this.filterConfig is null || this.filterConfig.MatchesHazard(this.Item.RiskSource));
            }
        }
    }
}
