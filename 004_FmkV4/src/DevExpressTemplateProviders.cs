/*
 * Pairs each print-data model with the DevExpress report built from it. A caller picks the
 * provider whose TemplateDataType matches its data, and CreateReportFromTemplate casts the object
 * to that type and wraps the new report in a success result.
 */
using System;
using DevExpress.XtraReports.UI;
using Seldavio.Printing.DevExpressPdf.Templates;
using Seldavio.Services.Printing.Templates.CE;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Printing.DevExpressPdf
{
    [AutoRegister]
    public sealed class FlexibleReportTemplateProvider : IDevExpressTemplateProvider
    {
        public Type TemplateDataType => typeof(FlexiblePrintDocumentModel);

        /// <summary>
        /// Data of any other type throws InvalidCastException rather than giving a failed result.
        /// </summary>
        public OperationResult<XtraReport> CreateReportFromTemplate(object templateData)
            => ((XtraReport)new FlexibleReportTemplate((FlexiblePrintDocumentModel)templateData)).AsSuccess();
    }

    [AutoRegister]
    public sealed class CESignReportTemplateProvider : IDevExpressTemplateProvider
    {
        public Type TemplateDataType => typeof(PrintCESignModel);

        public OperationResult<XtraReport> CreateReportFromTemplate(object templateData)
            => ((XtraReport)new CESignReportTemplate((PrintCESignModel)templateData)).AsSuccess();
    }
}
