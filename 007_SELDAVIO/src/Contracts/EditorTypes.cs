/*
 * Declares a marker interface over IDisposable and small enums used by the editors and licensing.
 * RiskFigureType has no named members.
 */
using System;

namespace Seldavio
{
	/// <summary>Något som kan tas bort (Dispose).</summary>
	public interface IDisposableExt : IDisposable
	{
	}
}

namespace Seldavio.Risks.Editor
{
	public enum MeasureViewType
	{
		Default
	}

	public enum RiskItemCollectionEditorBlockDefinitionType
	{
		RiskItemEditor,
		SubBlock
	}

	public enum RiskItemContextMenuAction
	{
		Paste
	}
}

namespace Seldavio.Measures.Editor
{
	public enum RiskFigureType
	{
	}
}

namespace Seldavio.Licenses
{
	public enum LicenseOfflineSubstatus
	{
		Valid,
		Expired,
		MissingValidSignature
	}
}
