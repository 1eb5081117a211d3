/*
 * Declares the printing contracts. Printouts have a title, a sort order and a deferred Print.
 * Providers and a manager list the printouts available for an editor content, and a manager and a
 * service print a given list. Viewers show a binary print document under a dialog title, with one
 * provider per handled document type.
 */
using System.Collections.Generic;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services.Printing;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio
{
	/// <summary>En utskrift som kan göras av ett dokument.</summary>
	public interface IPrintout
	{
		TString Title { get; }
		int SortOrder { get; }
		IDeferred<ZenonEmpty> Print();
	}

	public interface IPrintoutProvider
	{
		IReadOnlyList<IPrintout> GetAvailablePrintouts(IEditorContent editorContent);
	}

	public interface IPrintoutManager
	{
		IReadOnlyList<IPrintout> GetAvailablePrintouts(IEditorContent editorContent);
		IDeferred<ZenonEmpty> Print(IEditorContent editorContent, IReadOnlyList<IPrintout> printoutsToPrint);
	}

	public interface IPrintService
	{
		IDeferred<ZenonEmpty> Print(IEditorContent editorContent, IReadOnlyList<IPrintout> availablePrintouts);
	}

	public interface IWpfBinaryPrintDocumentViewerManager
	{
		IDeferred<ZenonEmpty> ViewDocument(BinaryPrintDocument document, TString dialogTitle);
	}

	public interface IWpfBinaryPrintDocumentViewerProvider
	{
		BinaryPrintDocumentType HandledType { get; }
		IDeferred<ZenonEmpty> ViewDocument(BinaryPrintDocument document, TString dialogTitle);
	}
}
