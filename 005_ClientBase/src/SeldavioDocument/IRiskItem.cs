using System.Collections.Generic;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Risk assessment points and notes
	/// </summary>
	public interface IRiskItem : IAlertFlagOwner
	{
		/// <summary>
		/// Questions in case of a question item, headers in case of a checklist
		/// </summary>
		IReadOnlyList<IQuestion> Questions { get; }

		/// <summary>
		/// Identified risk sources/hazards
		/// </summary>
		IObservableCollection<IRiskSource> RiskSources { get; }

		/// <summary>
		/// If this item is a question
		/// </summary>
		RiskItemTypeId Type { get; }

		/// <summary>
		/// Title
		/// </summary>
		TString Title { get; }

		/// <summary>
		/// Schema item this risk item is rendered from
		/// </summary>
		ISchemaRiskItem SchemaItem { get; }

		/// <summary>
		/// Remarks or descriptions
		/// </summary>
		string? Notes { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		TString Description { get; }

		/// <summary>
		/// Whether to display "number" in a risk item header
		/// </summary>
		bool DisplayNumber { get; }
	}
}
