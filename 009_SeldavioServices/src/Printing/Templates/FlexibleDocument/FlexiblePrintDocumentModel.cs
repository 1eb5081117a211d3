using Seldavio.Services.Printing.Common;
using System.Collections.Generic;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

/// <remarks>
/// Also called PDF generator V2.
/// 
/// <para>
/// A generic generator that allows you to define data containers for the document separately (by implementing an interface),
/// fill them with data according to your document design, and then add/remove data containers as needed.
/// </para>
/// 
/// <para>
/// Document structure:
/// <list type="bullet">
/// <item>Printing area
/// <list type="bullet">
/// <item>Header frame = <see cref="Common.PrintPageHeaderFooter"/></item>
/// <item>Footer frame = <see cref="PageFooter"/></item>
/// <item>Header title = <see cref="Title"/></item>
/// <item>Content sorted by group = <see cref="GroupLevel1"/></item>
/// </list></item>
/// </list>
/// </para>
/// 
/// <para>
/// Document design: <br/>
/// <see cref="IPrintDocumentComponent"/><br/>
/// <see cref="IPrintElementComponent"/>
/// </para>
/// 
/// <para>
/// Table: <br/>
/// <see cref="PrintTableHelper"/><br/>
/// <see cref="PrintTableCell"/>
/// </para>
/// </remarks>
public sealed record FlexiblePrintDocumentModel(
	FlexiblePrintDocumentSettings Settings,
	PrintPageHeaderFooter PageHeader,
	PrintPageHeaderFooter PageFooter,
	PrintHeader Title,
	IReadOnlyList<PrintGroupLevel1> GroupLevel1,
	IReadOnlyList<PrintImageData> ImageData
) : IPrintDocumentWithHeaderFooterAndTitle, IPrintTemplateData
{
	/// <summary>
	/// Fixed key returned by TemplateId; every instance of this record reports this same value
	/// regardless of its data.
	/// </summary>
	public const string TEMPLATE_ID = "flexiblePrintDocument";

	/// <summary>
	/// Satisfies IPrintTemplateData without a positional parameter, so the key cannot vary between
	/// instances or be changed with a with-expression.
	/// </summary>
	public string TemplateId => TEMPLATE_ID;
}
