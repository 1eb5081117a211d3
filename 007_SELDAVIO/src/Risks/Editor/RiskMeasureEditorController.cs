/*
 * Groups the measure list, document handle, data manager, view and measure types, and editor
 * content into one value.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Settings;
using Seldavio.Toolbox;

namespace Seldavio.Risks.Editor
{
    /// <summary>
    /// Positional record: each parameter becomes an init-only property, and equality compares all
    /// six values.
    /// </summary>
    public sealed record RiskMeasureEditorController(
        MeasureViewType ViewType,
        IObservableCollection<IMeasure> Measures,
        DocumentHandle DocumentHandle,
        IImmutableDataManager ImmutableDataManager,
        RiskViewMeasureTypeEnum RiskViewMeasureType,
        IEditorContent EditorContent) : IRiskMeasureEditorController;
}
