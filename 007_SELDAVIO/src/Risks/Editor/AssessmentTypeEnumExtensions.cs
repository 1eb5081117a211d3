/*
 * Maps each assessment type to its translatable display label, and falls back to the enum member's
 * own name, marked as not for translation, when no label is registered.
 */
using System.Collections.Generic;
using Seldavio.Toolbox;

namespace Seldavio.Risks.Editor;

public static class AssessmentTypeEnumExtensions {
	public static TString GetName(this AssessmentTypeEnum type) =>
		names.TryGetValue(type, out var name) ? name : type.ToString().DontTranslate();

	private static readonly IReadOnlyDictionary<AssessmentTypeEnum, TString> names =
		new Dictionary<AssessmentTypeEnum, TString> {
			{ AssessmentTypeEnum.Before, "Risktal före¤".ToTranslatable() },
			{ AssessmentTypeEnum.After, "Risktal efter¤".ToTranslatable() }
		};
}
