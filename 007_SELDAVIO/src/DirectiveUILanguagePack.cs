using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using System;
using System.Collections.Generic;

namespace Seldavio
{
	/// <summary>
	/// <para>
	/// Produces all appropriate localized strings and UI elements for a particular Directive riskt items schema.
	/// </para>
	/// </summary>
	public sealed record DirectiveUILanguagePack(TString DisplayName, TString AppendixName, TString Description, IReadOnlyList<DirectiveUIOption> Options, IReadOnlyList<IRiskItemType> OptionalRiskItemTypes);

	/// <summary>
	/// One choice shown to the user: a MachineryDirectiveType paired with its localized label and
	/// description.
	/// </summary>
	public sealed record DirectiveUIOption(MachineryDirectiveType Type, TString Text, TString Description);
}
