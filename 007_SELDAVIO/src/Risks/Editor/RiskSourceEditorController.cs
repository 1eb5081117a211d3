/*
 * Groups one risk source with a parent collection, a lazy-population flag, and the document, data
 * manager, measure type and editor content.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Settings;
using Seldavio.Toolbox;

namespace Seldavio.Risks.Editor
{
    /// <summary>
    /// Equality is by value over all seven members, so controllers built from identical arguments
    /// compare equal.
    /// </summary>
    public sealed record RiskSourceEditorController(
        IRiskSource RiskSource,
        IObservableCollection<IRiskSource> ParentCollection,
        IImmutableDataManager ImmutableDataManager,
        bool AllowLazyPopulation,
        DocumentHandle DocumentHandle,
        RiskViewMeasureTypeEnum RiskViewMeasureType,
        IEditorContent EditorContent) : IRiskSourceEditorController;
}
