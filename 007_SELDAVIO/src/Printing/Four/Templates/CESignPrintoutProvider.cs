/*
 * Offers a CE sign printout for the open document and builds the data model it prints. The
 * provider returns a printout only when the document asks for a CE sign and can produce one. The
 * nested printout turns document fields into label/value rows, pairs up two free-text columns line
 * by line, and gathers logo and header image data. Its print settings are stored under one fixed
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Licensing;
using Seldavio.Printing.Four.Settings;
using Seldavio.Services;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.CE;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Text;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.ReadModel;

namespace Seldavio.Printing.Four.Templates
{
	[AutoRegister]
	public sealed partial class CESignPrintoutProvider : IPrintoutProvider
	{
		#region Class members

		private const int SORT_ORDER = 1000;

		private IC<IUITranslator> translator;
		private IC<IPdfFactory> pdfFactory;
		private IC<IMessageViewer> messageViewer;
		private IC<IWpfBinaryPrintDocumentViewerManager> printDocumentViewer;
		private IC<IDispatcher> dispatcher;
		private IC<IClientStatusService> clientStatusService;
		private IC<Seldavio.Services.IUserHostVariableService> userHostVariableService;
		private IC<Seldavio.Globalization.ITranslatorManager> translatorManager;

		#endregion

		#region Constructor

		/// <summary>
		/// Each dependency's Instance is read only when GetAvailablePrintouts creates a printout.
		/// </summary>
		public CESignPrintoutProvider(IC<IUITranslator> translator, IC<IPdfFactory> pdfFactory, IC<IMessageViewer> messageViewer, IC<IWpfBinaryPrintDocumentViewerManager> printDocumentViewer, IC<IDispatcher> dispatcher, IC<IClientStatusService> clientStatusService, IC<Seldavio.Services.IUserHostVariableService> userHostVariableService, IC<Seldavio.Globalization.ITranslatorManager> translatorManager)
		{
			this.translator = translator;
			this.pdfFactory = pdfFactory;
			this.messageViewer = messageViewer;
			this.printDocumentViewer = printDocumentViewer;
			this.dispatcher = dispatcher;
			this.clientStatusService = clientStatusService;
			this.userHostVariableService = userHostVariableService;
			this.translatorManager = translatorManager;
		}

		#endregion

		/// <summary>
		/// Returns one printout when both document checks pass. A null content or null document
		/// gives the shared empty list instead of throwing.
		/// </summary>
		IReadOnlyList<IPrintout> IPrintoutProvider.GetAvailablePrintouts(IEditorContent editorContent)
		{
			if (editorContent != null && editorContent.Document != null)
			{
				// Both the user's GenerateCESign flag and CanGenerateCE must hold.
				if (editorContent.Document.GenerateCESign && editorContent.Document.CanGenerateCE())
				{
					return new IPrintout[]
					{
						new CESignPrintout(this.translator.Instance, this.userHostVariableService.Instance, this.pdfFactory.Instance, this.messageViewer.Instance, this.printDocumentViewer.Instance, this.dispatcher.Instance, this.clientStatusService.Instance, editorContent, this.translatorManager.Instance)
					};
				}
			}

			return EmptyList<IPrintout>.Value;
		}

		private sealed partial class CESignPrintout : PrintoutBase<PrintCESignModel, FlexiblePrintDocumentSettings>
		{
			#region Class members

			private IUITranslator translator;
			private Seldavio.Services.IUserHostVariableService userHostVariableService;
			private IEditorContent editorContent;
			private Seldavio.Globalization.ITranslatorManager translatorManager;
			private const string SETTINGS_KEY = "ceSignPrintSettings";

			#endregion

			protected override OperationResult<PrintCESignModel> GetDocumentData(FlexiblePrintDocumentSettings settings)
			{
				ISeldavioDocument document = this.editorContent.Document;
				var values = new List<PrintCESignModelValues>();

				// A language chosen in the settings picks that language's translator. With no
				// language set, the UI translator is used.
				ITranslator translator = settings.Language.HasValue ? this.translatorManager.GetTranslator(settings.Language.Value) : this.translator;

				// Tillverkare
				string manufacturer = String.Join(Environment.NewLine, new string[] { document.ManufacturerCompany }
					.Concat(document.ManufacturerAddress.GetLines())
					.Where(x => !String.IsNullOrWhiteSpace(x)));

				// The manufacturer value is the company name followed by the address lines, with
				// blank entries dropped and the rest joined by newlines. For example, "A" with
				// address lines "Street" and "" gives "A" and "Street" on two lines. Each label is
				// a translated key with a colon appended.
				values.Add(new PrintCESignModelValues(translator.Translate("Tillverkare¤") + ":", manufacturer));

				// Representant av tillverkaren
				if (!String.IsNullOrWhiteSpace(document.RepresentativeCompany))
				{
					// The representative row is added only when the company name is non-blank, so
					// an address without a company is not printed.
					string representative = String.Join(Environment.NewLine, new string[] { document.RepresentativeCompany }
						.Concat(document.RepresentativeAddress.GetLines())
						.Where(x => !String.IsNullOrWhiteSpace(x)));

					values.Add(new PrintCESignModelValues(translator.Translate("Representant¤") + ":", representative));
				}

				// Maskintype
				values.Add(new PrintCESignModelValues(translator.Translate("Maskintyp¤") + ":", document.MachineType));

				// Maskinnr
				values.Add(new PrintCESignModelValues(translator.Translate("Maskinnr¤") + ":", document.MachineNo));

				// Tillverkningsår
				values.Add(new PrintCESignModelValues(translator.Translate("Tillverkningsår¤") + ":", document.CESignManufactureYear));

				// Anmält organ (till överensstämmelseförklaringens del 2a)
				if (!String.IsNullOrWhiteSpace(document.Declaration2ACertifyingBody))
				{
					// The certifying body row is optional and is skipped when blank.
					values.Add(new PrintCESignModelValues(translator.Translate("Anmält organ¤") + ":", document.Declaration2ACertifyingBody));
				}

				var text1 = document.CESignColumn1.GetLines().ToList();
				var text2 = document.CESignColumn2.GetLines().ToList();

				// Pads the shorter column with empty strings so every line has a partner. If
				// column 1 has 3 lines and column 2 has 1, column 2 gets two blanks and three rows
				// follow. At most one of the two loops runs.
				while (text2.Count > text1.Count)
				{
					text1.Add(String.Empty);
				}

				while (text2.Count < text1.Count)
				{
					text2.Add(String.Empty);
				}

				// Each pair becomes a row with the column 1 text as label and the column 2 text as
				// value. These rows follow the fixed rows.
				for (int i = 0; i < text1.Count; ++i)
				{
					values.Add(new PrintCESignModelValues(text1[i], text2[i]));
				}

				// Hämta en eventuell logo
				var logo = document.GetLogo();
				// The result may be null or empty when the document has no usable logo.
				var logoImageData = logo.GetImageDataOrNull(this.editorContent.ImmutableDataManager);

				var mutableData = new List<PrintImageData>();
				var mutableLogo = PrintImage.Empty;

				// A fresh GUID links the PrintImage to its bytes in mutableData. The width is 80
				// times FontScale, so a scale of 1.5 gives 120.
				if (!logoImageData.IsNullOrEmpty())
				{
					var logoData = new PrintImageData(Guid.NewGuid().ToString(), logoImageData);
					mutableLogo = new PrintImage(logoData.Id, 80f * settings.FontScale);
					mutableData.Add(logoData);
				}

				// The header gets the raw logo data and today's date in the current culture's
				// short format. Any extra image data it prepares must travel with the model.
				var header = PrintPageHeaderFooter.GetDefaultHeader(translator, logoImageData, document.DocumentId, document.Revision, document.Issuer, DateTime.Now.ToShortDateString(), document.MachineType, document.MachineNo, settings, out var preparedData);

				if (preparedData != null)
				{
					mutableData.Add(preparedData);
				}

				// DisplayOnCESign only decides whether the logo appears on the sign itself. The
				// logo bytes stay in mutableData either way.
				var result = new PrintCESignModel(settings, document.DisplayOnCESign ? mutableLogo : PrintImage.Empty, new PrintHeader(translator.Translate("CE-skylt¤")), translator.Translate("Förslag till utformning på CE-skylt¤"), header, values, mutableData);

				// Always reports success; no case here produces a failure result.
				return result.AsSuccess();
			}

			protected override IDeferred<ITryResult<FlexiblePrintDocumentSettings>> GetSettings()
			{
				// Settings are loaded and kept under SETTINGS_KEY. The dialog offers page, font
				// and language options, matching the FontScale and Language values read above.
				return PrintTemplateHelper.GetSettings(SETTINGS_KEY, this.userHostVariableService, this.translator, DefaultPrintSettingsWindow.SettingFlag.Page | DefaultPrintSettingsWindow.SettingFlag.Font | DefaultPrintSettingsWindow.SettingFlag.Language);
			}
		}
	}
}
