using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using System.Linq;

namespace Seldavio.Measures.Editor;

/// <summary>Vad åtgärdsplanens åtgärdsredigerare visar: en åtgärdspost (dess riskkällas åtgärder) med filtret.</summary>
public sealed record MeasurePlanMeasureEditorController(
	IMeasurePlanItem Item,
	IMeasuresFilterService Filter,
	IImmutableDataManager ImmutableDataManager,
	DocumentHandle DocumentHandle,
	IEditorContent EditorContent) : IMeasurePlanMeasureEditorController;

public sealed partial class MeasurePlanMeasureEditorFactory
{
	private sealed partial class MeasureEditor
	{
		/// <summary>Bygger om listan: en block per åtgärd som filtret släpper fram.</summary>
		public void UpdateContent()
		{
			// Each block owns an image bar, so blocks are disposed before being removed; clearing
			// alone would drop them without releasing it.
			foreach (var block in content.Children.OfType<MeasureBlock>())
			{
				block.Dispose();
			}
			content.Children.Clear();
			// Only measures the current filter accepts get a block. With no match the panel stays
			// empty and only MinHeight keeps the editor visible.
			foreach (var measure in controller.Item.Measures.Where(filter.MatchesMeasure))
			{
				content.Children.Add(bit(measure));
			}
		}
	}
}
