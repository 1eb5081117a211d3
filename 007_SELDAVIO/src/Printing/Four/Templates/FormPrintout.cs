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
            ITranslator t = settings.Language.HasValue
                ? _translatorManager.GetTranslator(settings.Language.Value)
                : _translator;
            PrintTemplateHelper.HeaderAndFooter headerAndFooter = PrintTemplateHelper.GetHeaderAndFooter(_editorContent, t, _form.Title.Translate(t), _licenseService, settings);
            return GetDocumentData(_form, settings, t, headerAndFooter);
        }

        public static OperationResult<FlexiblePrintDocumentModel> GetDocumentData(IForm form, FlexiblePrintDocumentSettings settings, ITranslator t, PrintTemplateHelper.HeaderAndFooter headerAndFooter)
        {
            FlexiblePrintDocumentBuilder flexiblePrintDocumentBuilder = new FlexiblePrintDocumentBuilder();
            flexiblePrintDocumentBuilder.GetRootSection(PrintHeader.Empty).Append(new PrintParagraph(form.SubTitle.Translate(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, ParagraphOptions.None, null));
            foreach (IFormSection item in ((IEnumerable<IFormSection>)(from x in form.Sections
                                                                       where x.Visible
                                                                       select x)).ToArray())
            {
                IPrintDocumentBuilderSection printDocumentBuilderSection = flexiblePrintDocumentBuilder.GetRootSection(new PrintHeader(item.Title.Translate(t), PrintTextHorizontalAlignment.Left, 5, PrintAlertFlag.None));
                List<PrintTableCell> list = new List<PrintTableCell>();
                int num = 0;
                IFormField[] array = ((IEnumerable<IFormField>)from x in item.Fields
                                                                where x.Visible
                                                                select x).ToArray();
                for (int i = 0; i < array.Length; num++, i++)
                {
                    IFormField val = array[i];
                    switch (val.FieldType)
                    {
                        case FormFieldType.Paragraph:
                            list.Add(new PrintTableCell(0, num, new PrintParagraph(val.Title.Translate(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, val.ParagraphOptions, null), PrintTableCellType.Text, 2, 1, null, null, PrintBorderSide.None));
                            break;

                        case FormFieldType.DropDown:
                        case FormFieldType.Textbox:
                        case FormFieldType.Checkbox:
                            if (val.Title.IsNullOrEmpty())
                            {
                                list.Add(new PrintTableCell(0, num, new PrintParagraph(val.GetTextFromValue(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, val.ParagraphOptions, null), PrintTableCellType.Text, 2, 1, null, null, PrintBorderSide.None));
                            }
                            else
                            {
                                list.Add(new PrintTableCell(0, num, new PrintParagraph(val.Title.Translate(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, val.ParagraphOptions, null), PrintTableCellType.RowCaption, 1, 1, null, null, PrintBorderSide.None));
                                list.Add(new PrintTableCell(1, num, new PrintParagraph(val.GetTextFromValue(t), PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top, val.ParagraphOptions, null), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
                            }
                            break;
                    }
                }
                printDocumentBuilderSection.Append(new PrintTable(new PrintColumn[2]
                {
            new PrintColumn(10f),
            new PrintColumn(40f)
                }, list));
            }
            string value = form.Title.Translate(t);
            List<PrintImageData> list2 = new List<PrintImageData>();
            if (headerAndFooter != null && !CollectionUtil.IsNullOrEmpty((IEnumerable<PrintImageData>)headerAndFooter.Images))
            {
                list2.AddRange((IEnumerable<PrintImageData>)headerAndFooter.Images);
            }

            return new FlexiblePrintDocumentModel(settings, headerAndFooter?.PageHeader, null,
                new PrintHeader(value, PrintTextHorizontalAlignment.Left, null, PrintAlertFlag.None),
                flexiblePrintDocumentBuilder.Build(), list2).AsSuccess();
        }

        protected override IDeferred<ITryResult<FlexiblePrintDocumentSettings>> GetSettings()
        {
            return PrintTemplateHelper.GetSettings(_settingsKey, _userHostVariableService, _translator,
                DefaultPrintSettingsWindow.SettingFlag.Page | DefaultPrintSettingsWindow.SettingFlag.Font | DefaultPrintSettingsWindow.SettingFlag.Language);
        }
    }
}
