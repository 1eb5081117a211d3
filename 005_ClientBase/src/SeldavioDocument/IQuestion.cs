using System.Collections.Generic;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Machinery directive question
	/// </summary>
	public interface IQuestion
	{
		/// <summary>
		/// YesNo state
		/// </summary>
		AnswerState AnswerState { get; set; }

		/// <summary>
		/// Question text
		/// </summary>
		TString Text { get; }
		
		/// <summary>
		/// Question number (e.g. "BN" or "3A")
		/// </summary>
		string Number { get; }

		/// <summary>
		/// Reference to schema question ID
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Whether the row contains a header
		/// </summary>
		bool IsHeader { get; }

		/// <summary>
		/// Notes on question before answer is given
		/// </summary>
		IReadOnlyList<TString> PreAnswerNotes { get; set; }
	}
}
