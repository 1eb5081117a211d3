/*
 * Links one risk source to its risk item, schema item and title for a measure plan.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
	public interface IMeasurePlanItem: INotifyPropertyChanged, IAlertFlagOwner
	{
		TString RiskItemTitle { get; }

		ISchemaRiskItem SchemaItem { get; }

		IRiskItem ParentRiskItem { get; }
		
		IRiskSource RiskSource { get; }

		/// <summary>
		/// Measures is a mutable IList; every other member is getter-only.
		/// </summary>
		IList<IMeasure> Measures { get; }
	}
}
