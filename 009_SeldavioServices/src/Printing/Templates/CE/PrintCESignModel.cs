/*
 * Template data for the "ceSign" print template: settings, logo, title, subtitle, page header,
 * caption and value entries, and the image payloads carried with the document.
 */
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using System.Collections.Generic;

namespace Seldavio.Services.Printing.Templates.CE
{
    public sealed record PrintCESignModel(
        FlexiblePrintDocumentSettings Settings,
        PrintImage LogoImage,
        PrintHeader Title,
        string SubTitle,
        PrintPageHeaderFooter PageHeader,
        IReadOnlyList<PrintCESignModelValues> Values,
        IReadOnlyList<PrintImageData> ImageData
        ) : IPrintTemplateData, IPrintDocumentWithHeaderFooterAndTitle
    {
        public const string TEMPLATE_ID = "ceSign";
        /// <summary>
        /// Always null, so this template only ever has the page header passed to the constructor.
        /// </summary>
        public PrintPageHeaderFooter PageFooter => null;

        /// <summary>
        /// An explicit implementation exposes the id only through IPrintTemplateData, and it always
        /// equals TEMPLATE_ID.
        /// </summary>
        string IPrintTemplateData.TemplateId => TEMPLATE_ID;
    }
}
