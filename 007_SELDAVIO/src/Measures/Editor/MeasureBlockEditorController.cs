/*
 * Holds what an editable measure block needs (the document handle, the measure, the immutable data
 * manager and the editor content) as an immutable record. The constructor assigns each value, and
 * Deconstruct returns them in the same order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Measures.Editor;

/// <summary>
/// UI controller for an editable measure block.
/// </summary>
public sealed record MeasureBlockEditorController : IMeasureBlockEditorController
{
    /// <summary>
    /// Creates a new MeasureBlockEditorController.
    /// </summary>
    public MeasureBlockEditorController(
        DocumentHandle DocumentHandle,
        IMeasure Measure,
        [SuppressMessage("Style", "IDE0060:Remove unused parameter")][SuppressMessage("Major Code Smell", "S1172:Unused method parameters should be removed", Justification = "Just got to be")] IImmutableDataManager ImmutableDataManager,
        IEditorContent EditorContent)
    {
        this.DocumentHandle = DocumentHandle;
        this.Measure = Measure;
        this.ImmutableDataManager = ImmutableDataManager;
        this.EditorContent = EditorContent;
    }

    /// <summary>
    /// Init-only setters let a with-expression copy the record and swap a single value, such as a
    /// different measure for the same document.
    /// </summary>
    public DocumentHandle DocumentHandle { get; init; }

    public IMeasure Measure { get; init; }

    public IImmutableDataManager ImmutableDataManager { get; init; }

    public IEditorContent EditorContent { get; init; }

    /// <summary>
    /// A record declared without a positional parameter list gets no Deconstruct of its own, so
    /// this one allows var (handle, measure, manager, content) = controller in constructor order.
    /// </summary>
    public void Deconstruct(out DocumentHandle DocumentHandle, out IMeasure Measure, out IImmutableDataManager ImmutableDataManager, out IEditorContent EditorContent)
    {
        DocumentHandle = this.DocumentHandle;
        Measure = this.Measure;
        ImmutableDataManager = this.ImmutableDataManager;
        EditorContent = this.EditorContent;
    }
}
