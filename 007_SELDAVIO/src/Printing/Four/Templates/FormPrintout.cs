/*
 * Prints a form as a flexible print document. The instance override of GetDocumentData picks a
 * translator, builds the header and footer from the editor content, and then hands everything to
 * the static overload. That overload holds all the layout: the subtitle comes first, then each
 * visible section as a two-column table of captions and values. GetSettings loads the settings
 * stored under the settings key, offering page, font and language options, and the language chosen
 * there is what GetDocumentData reads to pick its translator.
 */
using System.Collections.Generic;
using System.Linq;

using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Printing.DevExpressPdf;
using Seldavio.Printing.Four.Settings;
using Seldavio.Services;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.GenericForms;

namespace Seldavio.Printing.Four.Templates
{
    public class FormPrintout : PrintoutBase<FlexiblePrintDocumentModel, FlexiblePrintDocumentSettings>
    {
        /// <summary>
        /// Source of the title, subtitle, sections and fields that are printed.
        /// </summary>
        private IForm _form;
        private string _settingsKey;
        private IEditorContent _editorContent;
        private IUserHostVariableService _userHostVariableService;
        private IUITranslator _translator;
        private ITranslatorManager _translatorManager;
        private ILicenseService _licenseService;

        public FormPrintout(IForm form, TString printoutTitle, string settingsKey, IEditorContent editorContent, int sortOrder, IPdfFactory pdfFactory, IMessageViewer messageViewer, IWpfBinaryPrintDocumentViewerManager printDocumentViewer, IDispatcher dispatcher, IClientStatusService clientStatusService, IUserHostVariableService userHostVariableService, IUITranslator translator, ITranslatorManager translatorManager, DocumentHandle documentHandle, ILicenseService licenseService)
            : base(printoutTitle, sortOrder, pdfFactory, messageViewer, printDocumentViewer, dispatcher, clientStatusService, documentHandle)
        {
            _form = form;
            _settingsKey = settingsKey;
            _editorContent = editorContent;
            _userHostVariableService = userHostVariableService;
            _translator = translator;
            _translatorManager = translatorManager;
            _licenseService = licenseService;
        }

        protected override OperationResult<FlexiblePrintDocumentModel> GetDocumentData(FlexiblePrintDocumentSettings settings)
        {
            // A language set in the settings gets its own translator; otherwise the UI translator
            // is used, so the printout can be in a different language from the interface.
            ITranslator t = settings.Language.HasValue
                ? _translatorManager.GetTranslator(settings.Language.Value)
                : _translator;
            // The form title is translated with the same translator, so the header text matches
            // the language of the body.
            PrintTemplateHelper.HeaderAndFooter headerAndFooter = PrintTemplateHelper.GetHeaderAndFooter(_editorContent, t, _form.Title.Translate(t), _licenseService, settings);
            return GetDocumentData(_form, settings, t, headerAndFooter);
        }

        /// <summary>
        /// Needs no instance state, so it can be called with any form; headerAndFooter may be null,
        /// which leaves the page header null and the image list empty.
        /// </summary>
        public static OperationResult<FlexiblePrintDocumentModel> GetDocumentData(IForm form, FlexiblePrintDocumentSettings settings, ITranslator t, PrintTemplateHelper.HeaderAndFooter headerAndFooter)
        {
            FlexiblePrintDocumentBuilder flexiblePrintDocumentBuilder = new FlexiblePrintDocumentBuilder();
            // The subtitle goes into a root section with an empty header, ahead of every form
            // section.
            flexiblePrintDocumentBuilder.GetRootSection(PrintHeader.Empty).Append(new PrintParagraph(form.SubTitle.Translate(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, ParagraphOptions.None, null));
            // Hidden sections add nothing, not even their heading; the filtered set is copied to
            // an array before the loop.
            foreach (IFormSection section in (from x in form.Sections
                                              where x.Visible
                                              select x).ToArray())
            {
                IPrintDocumentBuilderSection printDocumentBuilderSection = flexiblePrintDocumentBuilder.GetRootSection(new PrintHeader(section.Title.Translate(t), PrintTextHorizontalAlignment.Left, 5, PrintAlertFlag.None));
                List<PrintTableCell> cells = new List<PrintTableCell>();
                // Row advances together with i in the loop header, so each visible field takes one
                // row index, including field types the switch does not handle, which leave their
                // index without cells.
                int row = 0;
                IFormField[] fields = (from x in section.Fields
                                       where x.Visible
                                       select x).ToArray();
                for (int i = 0; i < fields.Length; row++, i++)
                {
                    IFormField field = fields[i];
                    switch (field.FieldType)
                    {
                        case FormFieldType.Paragraph:
                            // A paragraph field prints only its title, spanning both columns with
                            // a column span of 2.
                            cells.Add(new PrintTableCell(0, row, new PrintParagraph(field.Title.Translate(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, field.ParagraphOptions, null), PrintTableCellType.Text, 2, 1, null, null, PrintBorderSide.None));
                            break;

                        case FormFieldType.DropDown:
                        case FormFieldType.Textbox:
                        case FormFieldType.Checkbox:
                            // An untitled field prints its value across both columns; a titled one
                            // puts the title as a row caption in column 0 and the value in column
                            // 1. For example, a textbox titled "Size" holding "Large" at row 3
                            // gives cell (0,3) "Size" and cell (1,3) "Large".
                            if (field.Title.IsNullOrEmpty())
                            {
                                cells.Add(new PrintTableCell(0, row, new PrintParagraph(field.GetTextFromValue(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, field.ParagraphOptions, null), PrintTableCellType.Text, 2, 1, null, null, PrintBorderSide.None));
                            }
                            else
                            {
                                cells.Add(new PrintTableCell(0, row, new PrintParagraph(field.Title.Translate(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, field.ParagraphOptions, null), PrintTableCellType.RowCaption, 1, 1, null, null, PrintBorderSide.None));
                                cells.Add(new PrintTableCell(1, row, new PrintParagraph(field.GetTextFromValue(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, field.ParagraphOptions, null), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
                            }
                            break;
                    }
                }
                // The table is appended even when a section has no visible fields, in which case
                // the cell list is empty; the value column gets 40 against the caption column's
                // 10.
                printDocumentBuilderSection.Append(new PrintTable(new PrintColumn[2]
                {
            new PrintColumn(10f),
            new PrintColumn(40f)
                }, cells));
            }
            string title = form.Title.Translate(t);
            List<PrintImageData> images = new List<PrintImageData>();
            // Header images are copied only when a header exists and its image list is neither
            // null nor empty, so the model always receives a list.
            if (headerAndFooter != null && !CollectionUtil.IsNullOrEmpty(headerAndFooter.Images))
            {
                images.AddRange(headerAndFooter.Images);
            }

            // The form title becomes the document header, and the page header comes from
            // headerAndFooter, or stays null when there is none.
            return new FlexiblePrintDocumentModel(settings, headerAndFooter?.PageHeader, null,
                new PrintHeader(title, PrintTextHorizontalAlignment.Left, null, PrintAlertFlag.None),
                flexiblePrintDocumentBuilder.Build(), images).AsSuccess();
        }

        protected override IDeferred<ITryResult<FlexiblePrintDocumentSettings>> GetSettings()
        {
            // The language flag is what lets the user set the Language value that GetDocumentData
            // turns into a translator.
            return PrintTemplateHelper.GetSettings(_settingsKey, _userHostVariableService, _translator,
                DefaultPrintSettingsWindow.SettingFlag.Page | DefaultPrintSettingsWindow.SettingFlag.Font | DefaultPrintSettingsWindow.SettingFlag.Language);
        }
    }
}
