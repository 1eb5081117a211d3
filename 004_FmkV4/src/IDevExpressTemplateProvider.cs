using System;
using DevExpress.XtraReports.UI;
using Seldavio.Toolbox;

namespace Seldavio.Printing.DevExpressPdf
{
    /// <summary>Ger DevExpressPdfFactory en rapportmall för en typ av utskriftsdata.</summary>
    public interface IDevExpressTemplateProvider
    {
        /// <summary>
        /// The exact type of print data this provider accepts.
        /// </summary>
        Type TemplateDataType { get; }

        /// <summary>
        /// Receives an instance of TemplateDataType and builds the report from it.
        /// </summary>
        OperationResult<XtraReport> CreateReportFromTemplate(object templateData);
    }
}
