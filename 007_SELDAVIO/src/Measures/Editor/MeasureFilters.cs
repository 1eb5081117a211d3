/*
 * Text filter with a match kind, condition text and active flag.
 */
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Measures.Editor;

public record StringFilter(StringFilterType Type, string Condition, bool IsActive) : IMeasureFilter;
