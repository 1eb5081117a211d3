using System.Runtime.CompilerServices;

// The tests read the document setup the new-document wizard ends in (NewDocumentWizardData.GetSummary).
[assembly: InternalsVisibleTo("Seldavio.Tests")]
