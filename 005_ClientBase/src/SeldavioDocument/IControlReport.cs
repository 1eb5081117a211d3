using System.Collections.Generic;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Intersecting interface that defines the structure of control reports with general information and sections
	/// </summary>
	public interface IGenericControlReport
	{
		/// <summary>
		/// Every list here is read-only, so consumers cannot add or remove sections, comments or
		/// elements through this interface.
		/// </summary>
		IReadOnlyList<ControlReportSection> Sections { get; }

		TString Title { get; }

		IReadOnlyList<IControlReportComment> Comments { get; }

		IReadOnlyList<IControlReportTextElement> SignatureElements { get; }

		IReadOnlyList<IControlReportTextElement> HeaderElements { get; }
	}
}
