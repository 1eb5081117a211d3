/*
 * Builds a DevExpress report from template data by choosing the first registered template provider
 * whose data type accepts the data's compile-time type, then exports that report as PDF or Word
 * .docx. Both export methods share GetReport. If no provider matches, the failure is passed
 * through as a failed document result. MergePdfs uses PdfSharp to copy every page of each input
 * PDF, in list order, into one new document and returns its bytes. Any exception during the merge
 * becomes a generic failure result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seldavio.Services.Printing;
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;
using DevExpress.XtraReports.UI;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf;

namespace Seldavio.Printing.DevExpressPdf
{            
    [ReuseAttribute("Hela det här projektet borde gå att återanvända. Det har inga beroenden till IRalronexDocument eller någon annan\r\n            struktur som är specifik för SELDAVIO 4.x. Det är en wrapper runt DevExpress rapportgenerator\r\n            för att skapa Pdf (och word) från ett eget kontrakt (FlexiblePrintDocumentModel)")]
    [Seldavio.Toolbox.IOC.AutoRegister]
    public sealed class DevExpressPdfFactory : IPdfFactory, IWordDocxFactory
    {        
        /// <summary>
        /// Order matters, because GetReport takes the first provider that matches.
        /// </summary>
        IReadOnlyList<IDevExpressTemplateProvider> templates;

        public DevExpressPdfFactory(IReadOnlyList<IDevExpressTemplateProvider> templates)
        {
            this.templates = templates;            
        }

        OperationResult<BinaryPrintDocument> IPdfFactory.CreatePdf<T>(T templateData, PrintDocHeader header)
        {
            var report = GetReport(templateData);
            // A failed lookup is re-typed with As so the caller gets the failure instead of an
            // export attempt.
            if (!report)
                return report.As<BinaryPrintDocument>();
            
            return DevExpressReportUtils.ExportPdf(report.Value, header);
        }

        private OperationResult<XtraReport> GetReport<T>(T templateData)
        {
            // The match uses the generic type T, not the runtime type of templateData. A provider
            // whose TemplateDataType is T, or a base type or interface of T, qualifies. For
            // example, a provider registered for object would match every call if it came first in
            // the list.
            var template = templates.Where(x => x.TemplateDataType.IsAssignableFrom(typeof(T))).FirstOrDefault();
            if (template is null)
                return OperationResultExtensions.AsFail<XtraReport>("Cannot resolve dev express report template from data type " + typeof(T).FullName);           

            // templateData is passed on with the null-forgiving operator, so no null check happens
            // here.
            return template.CreateReportFromTemplate(templateData!);
        }

        OperationResult<BinaryPrintDocument> IWordDocxFactory.CreateWordDocX<T>(T templateData, PrintDocHeader header)
        {
            var report = GetReport(templateData);
            if (!report)
                return report.As<BinaryPrintDocument>();

            return DevExpressReportUtils.ExportWordDocx(report.Value, header);
        }

        public OperationResult<BinaryPrintDocument> MergePdfs(IReadOnlyList<BinaryPrintDocument> binaryPrintDocumentsToMerge)
        {
            try
            {
                var outputDocument = new PdfDocument();

                // Iterate files
                foreach (var binaryDoc in binaryPrintDocumentsToMerge)
                {
                    // Open the document to import pages from it.
                    using var inputStream = new MemoryStream(binaryDoc.Data);
                    // PdfSharp only lets pages be added to another document when the source is
                    // opened in Import mode.
                    var inputDocument = PdfReader.Open(inputStream, PdfDocumentOpenMode.Import);
                    // Iterate pages
                    var count = inputDocument.PageCount;
                    for (int idx = 0; idx < count; idx++)
                    {
                        // Get the page from the external document...
                        PdfPage page = inputDocument.Pages[idx];
                        // ...and add it to the output document.
                        outputDocument.AddPage(page);
                    }
                }
                // Save the document...
                using var stream = new MemoryStream();
                outputDocument.Save(stream);
                // Save has already written the whole document, so ToArray returns the complete PDF
                // bytes.
                return new BinaryPrintDocument(stream.ToArray(), BinaryPrintDocumentType.Pdf).AsSuccess();
            }
            catch (Exception)
            {
                // The exception is discarded, so callers see only this fixed message.
                return OperationResultExtensions.AsFail<BinaryPrintDocument>("Utskrift misslyckades¤");                
            }
        }
    }
}
