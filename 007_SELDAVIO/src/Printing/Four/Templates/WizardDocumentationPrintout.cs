/*
 * Builds a printable assessment document from wizard data and opens it as a PDF. Print first loads
 * the stored print settings. It then builds a FlexiblePrintDocumentModel from three groups (a
 * summary table, a per-page assessment table with images, and the result text) plus a default
 * footer. The PDF factory renders the model and the print document viewer opens it, or the failure
 * message is shown. A single list of PrintImageData is passed through the group builders and the
 * footer, so every image placed in a cell or footer is also handed to the model.
 */
using Seldavio.Services;
using Seldavio.Data.Contract;
using Seldavio.Document.Model;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Wizard;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;
using Seldavio.Printing.Four.Settings;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Wizards;
using Seldavio.UI.Wpf.Wizards.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Seldavio.Printing.Four.Templates;

/// <summary>
/// Stateless apart from the injected services: each Print call builds its own model, image list and
/// translator choice, so calls do not share data.
/// </summary>
public sealed class WizardDocumentationPrintout : IWizardPrintout
{
    /// <summary>
    /// One label/value row of a summary table; the label stays translatable until a translator is
    /// picked, and the content is printed as it is.
    /// </summary>
    private sealed record SummaryPair(TString Label, string Content);

    private readonly IUITranslator translator;
    private readonly ITranslatorManager translatorManager;
    private readonly IPdfFactory pdfFactory;
    private readonly IMessageViewer messageViewer;
    private readonly IWpfBinaryPrintDocumentViewerManager printDocumentViewer;
    private readonly IDispatcher dispatcher;
    private readonly IUserHostVariableService userHostVariableService;
    private readonly ILicenseService licenseService;
    /// <summary>
    /// Passed to PrintTemplateHelper.GetSettings together with the user host variable service, so
    /// this printout's settings are looked up under their own key.
    /// </summary>
    private const string SETTINGS_KEY = "wizardDocumentationPrintoutSettings";

    // Listor för att hämta ut text från tabellerna för alla sektioner av dokumentet
    private static IReadOnlyList<SummaryPair> GetMachineTableData(IWizardDocumentation wizardData, Globalization.ITranslator translator) =>
        [
            new SummaryPair("Benämning¤".ToTranslatable(), wizardData.Name),
            new SummaryPair("Serienummer¤".ToTranslatable(), wizardData.SerialNo),
            new SummaryPair("Tillverkningsår¤".ToTranslatable(), wizardData.ManufacturedYear),
            new SummaryPair("Allmän beskrivning¤".ToTranslatable(), wizardData.GeneralDescription),
        ];
    /// <summary>
    /// The translator argument is unused here, as in GetMachineTableData; the labels are translated
    /// later by GetSummaryGroup.
    /// </summary>
    private static IReadOnlyList<SummaryPair> GetMiscTableData(IWizardDocumentation wizardData, Globalization.ITranslator translator) =>
        [
            new SummaryPair("Deltagare¤".ToTranslatable(), wizardData.Participants),
            new SummaryPair("Datum¤".ToTranslatable(), wizardData.DocumentationDate),
            new SummaryPair("Modifikationens syfte¤".ToTranslatable(), wizardData.RebuildDescription),
        ];


    // Översta tabellen, "Maskin", "Övrigt" osv
    private static PrintGroupLevel1 GetSummaryGroup(Globalization.ITranslator translator, IWizardDocumentation wizardData)
    {
        // Rows are counted by hand so the two header rows and the label/value rows follow each
        // other without gaps: the "Maskin" header is row 0, the four machine rows are 1-4,
        // "Övrigt" is row 5 and the three misc rows are 6-8.
        int row = 0;
        List<PrintTableCell> cells = [];

        // Section headers span both columns and get a light gray fill to set them apart from the
        // label/value rows below.
        cells.Add(
            new PrintTableCell(
                0, row,
                new PrintParagraph("Maskin¤".ToTranslatable().Translate(translator)),
                columnSpan: 2,
                color: PrintColor.VeryLightGray
            )
        );
        row++;

        // Each pair becomes one row: the translated label in column 0 and the raw value in column
        // 1.
        foreach (var pair in GetMachineTableData(wizardData, translator))
        {
            cells.Add(
            new PrintTableCell(
                0, row,
                new PrintParagraph(pair.Label.Translate(translator)),
                columnSpan: 1
            ));
            cells.Add(
            new PrintTableCell(
                1, row,
                new PrintParagraph(pair.Content),
                columnSpan: 1
            ));
            // Incremented after both cells are added, so the label and value share the same row
            // index.
            row++;

        }

        cells.Add(
            new PrintTableCell(
                0, row,
                new PrintParagraph("Övrigt¤".ToTranslatable().Translate(translator)),
                columnSpan: 2,
                color: PrintColor.VeryLightGray
            )
        );
        row++;

        foreach (var pair in GetMiscTableData(wizardData, translator))
        {
            cells.Add(
            new PrintTableCell(
                0, row,
                new PrintParagraph(pair.Label.Translate(translator)),
                columnSpan: 1
            ));
            cells.Add(
            new PrintTableCell(
                1, row,
                new PrintParagraph(pair.Content),
                columnSpan: 1
            ));
            row++;

        }


        // Relative widths 10 and 30 give the label column a quarter of the table width and the
        // value column three quarters.
        var table = new PrintTable(
            columnPrintLayout:
            [
                new PrintColumn(10),
                new PrintColumn(30),
            ],
            border: PrintBorderSide.Left | PrintBorderSide.Right | PrintBorderSide.Top | PrintBorderSide.Bottom,
            cells: cells
            );
        // Wraps the table in a level-2 group with an empty header, so only the "Sammanfattning"
        // heading is shown above it.
        var group = new PrintGroupLevel1(
            new PrintHeader(translator.Translate("Sammanfattning¤")),
            CollectionUtil.ToSingleElementArray(
                PrintGroupLevel2.GetGroup(
                    Seldavio.Services.Printing.PrintHeader.Empty,
                    [
                        new PrintBlockContent(contentType: PrintContentType.Table, table: table),
                    ]
                )
            )
        );

        return group;
    }

    // "Resultat"

    private static PrintGroupLevel1 GetResultGroup(Globalization.ITranslator translator, IWizardDocumentation wizardData)
    {
        // Question and description are stored as translatable text, so they are translated with
        // the same translator as the rest of the document.
        var q = new PrintParagraph(
            wizardData.Question.Translate(translator)
        );
        var desc = new PrintParagraph(
            wizardData.QuestionDescription.Translate(translator)
        );
        var group = new PrintGroupLevel1(
            new PrintHeader(
                translator.Translate("Resultat¤")
            ),
            CollectionUtil.ToSingleElementArray(
                PrintGroupLevel2.GetGroup(
                    Seldavio.Services.Printing.PrintHeader.Empty,
                    [
                        new PrintBlockContent(
                            contentType: PrintContentType.Paragraph,
                            paragraph: q
                        ),
                            new PrintBlockContent(
                            contentType: PrintContentType.Paragraph,
                            paragraph: desc
                        ),
                    ]
                )
            )
        );

        return group;
    }
    /// <summary>
    /// Adds one block of rows per page note: a heading with the chosen answer, a description row,
    /// an image row, and a risk row when an assessment exists. Each image found is also appended to
    /// the caller's images list.
    /// </summary>
    private static PrintGroupLevel1 GetAssessmentBasisGroup(Globalization.ITranslator translator, IWizardData wizardData, List<PrintImageData> images, FlexiblePrintDocumentSettings settings)
    {
        List<PrintTableCell> cells = [];
        // Every new line of cells advances row with ++row before use, so the first page note
        // starts at row 1. Cells added with the plain row value land on the line just opened.
        int row = 0;
        var info = wizardData.Documentation;
        // Used only to size images: GetPrintImages is called with column 1 and span 5, which sums
        // 20+20+12+12+12 = 76 of the total 96 relative width.
        PrintColumn[] fiveColumnWidths = [
            new(20),
            new(20),
            new(20),
            new(12),
            new(12),
            new(12),
        ];
        foreach (var pageNote in info.PageNotes)
        {
            // The page note key is translated and spans columns 0-2; the selected answer text goes
            // into column 3 of the same row.
            cells.Add(
            new PrintTableCell(
                0, ++row,
                new PrintParagraph(
                    pageNote.Key.ToTranslatable().Translate(translator)
                ),
                columnSpan: 3
            ));

            // Maps every member of the mapped property's enum type to the Text of its
            // WizardEnumValueAttribute. Each member must carry that attribute, or the lookup
            // throws.
            var texts = Enum.GetValues(pageNote.Value.MappedProperty.PropertyType)
                .OfType<object>()
                .ToDictionary(x => x, x => pageNote.Value.MappedProperty.PropertyType.GetMember(x.ToString())[0].GetCustomAttribute<WizardEnumValueAttribute>(true)!.Text);
            // Reads the current answer from the wizard data by reflection; it must be one of the
            // enum's defined members, or the dictionary lookup throws.
            var value = pageNote.Value.MappedProperty.GetValue(wizardData);
            var text = texts[value];
            cells.Add(
            new PrintTableCell(
                3, row,
                new PrintParagraph(
                    text.Translate(translator)
                )
            ));

            cells.Add(
            new PrintTableCell(
                0, ++row,
                new PrintParagraph(
                    "Beskrivning¤".ToTranslatable().Translate(translator)
                )
            ));

            // The free-text note is printed untranslated, next to the translated "Beskrivning"
            // label, spanning columns 1-3.
            cells.Add(
            new PrintTableCell(
                1, row,
                new PrintParagraph(
                    pageNote.Value.NoteText
                ),
                columnSpan: 3
            ));


            #region Image parser
            cells.Add(
            new PrintTableCell(
                0, ++row,
                new PrintParagraph(
                    "Bilder¤".ToTranslatable().Translate(translator)
                )
            ));
            // Images without readable data are skipped, so the list can be empty even when the
            // page note has image views.
            var list = GetPrintImages(images, settings, fiveColumnWidths, pageNote.Value.Images, 1, 5, pageNote.Value.ImmutableDataManager);

            // When there are images they share one image-block cell. Otherwise an empty paragraph
            // still fills columns 1-3 of the row.
            if (list.Count > 0)
            {
                cells.Add(
                new PrintTableCell(
                    1, row,
                    null,
                    PrintTableCellType.Image,
                    3,
                    1,
                    new PrintImageBlock(list)
                ));
            }
            else
            {
                cells.Add(
                new PrintTableCell(
                    1, row,
                    new PrintParagraph(
                        ""
                    ),
                    columnSpan: 3
                ));
            }
            #endregion
            // The risk row is added when either assessment exists. A missing side still prints its
            // labels, each followed by ": " and no value, because the null-conditional chain
            // yields null content.
            if (pageNote.Value.AssessmentBefore is not null || pageNote.Value.AssessmentAfter is not null)
            {
                cells.Add(
                new PrintTableCell(
                    0, ++row,
                    new PrintParagraph(
                        "Riskuppskattning¤".ToTranslatable().Translate(translator)
                    )
                ));

                var parsedListBefore = new List<SummaryPair>()
                {
                    new("Risktal före¤".ToTranslatable(), pageNote.Value.AssessmentBefore?.GetRiskFigure()?.ToString()),
                    new("Allvarlighet¤".ToTranslatable(), pageNote.Value.AssessmentBefore?.Severity?.ToString()),
                    new("Sannolikhet¤".ToTranslatable(), pageNote.Value.AssessmentBefore?.GetProbability()?.ToString()),
                };
                // "Before" figures go in column 1. "After" figures go in column 2 spanning two
                // columns, and each label/value pair sits on its own line.
                cells.Add(
                new PrintTableCell(
                    1, row,
                    new PrintParagraph(
                        string.Join(
                            Environment.NewLine,
                            from x in parsedListBefore
                            select x.Label.Translate(translator) + ": " + x.Content
                        )
                    ),
                    columnSpan: 1
                ));

                var parsedListAfter = new List<SummaryPair>()
                {
                    new("Risktal efter¤".ToTranslatable(), pageNote.Value.AssessmentAfter?.GetRiskFigure()?.ToString()),
                    new("Allvarlighet¤".ToTranslatable(), pageNote.Value.AssessmentAfter?.Severity?.ToString()),
                    new("Sannolikhet¤".ToTranslatable(), pageNote.Value.AssessmentAfter?.GetProbability()?.ToString()),
                };
                cells.Add(
                new PrintTableCell(
                    2, row,
                    new PrintParagraph(
                        string.Join(
                            Environment.NewLine,
                            from x in parsedListAfter
                            select x.Label.Translate(translator) + ": " + x.Content
                        )
                    ),
                    columnSpan: 2
                ));

            }
        }
        // Four relative columns (12, 30, 20, 10) match the cell positions used above: labels in 0,
        // text and images from 1, the "after" assessment from 2, and the answer in 3.
        var table = new PrintTable(
            columnPrintLayout:
            [
                new PrintColumn(12),
                new PrintColumn(30),
                new PrintColumn(20),
                new PrintColumn(10),
            ],
            border: PrintBorderSide.Left | PrintBorderSide.Right | PrintBorderSide.Top | PrintBorderSide.Bottom,
            cells: cells
            );
        var group = new PrintGroupLevel1(
            new PrintHeader(
                translator.Translate("Bedömningsunderlag¤")
            ),
            CollectionUtil.ToSingleElementArray(
                PrintGroupLevel2.GetGroup(
                    Seldavio.Services.Printing.PrintHeader.Empty,
                    [
                        new PrintBlockContent(contentType: PrintContentType.Table, table: table),
                    ]
                )
            )
        );

        return group;
    }



    /// <summary>
    /// Returns null when there is no view, no data id or no data manager, or when the reader cannot
    /// be obtained. An unrotated image's bytes are returned as read; a rotated one is decoded,
    /// rotated and re-encoded as PNG.
    /// </summary>
    public static byte[]? GetImageDataOrNull(
        IImageView? imageView,
        IImmutableDataManager? immutableDataManager
    )
    {
        if (imageView is not null && !imageView.DataId.IsNullOrEmpty() && immutableDataManager is not null)
        {
            var reader = immutableDataManager.TryGetReader(imageView.DataId);

            if (reader.Success)
            {
                var data = reader.Value.ToByteArray();
                if (imageView.Rotation != ImageRotationEnum.None)
                {
                    data = ImageEncoderService.ImageToPngBytes(ImageEncoderService.BitmapSourceFromBytes(data).Rotate(imageView.Rotation));
                }
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Computes the width an image may take from its share of the page's print width, then resolves
    /// each readable image at that width. Each source is appended to the shared images list, and
    /// its PrintImage goes into the returned list.
    /// </summary>
    private static IReadOnlyList<PrintImage> GetPrintImages(
        List<PrintImageData> images,
        FlexiblePrintDocumentSettings settings,
        PrintColumn[] fiveColumnWidths,
        IObservableCollection<IImageView> imageCollection,
        int column,
        int colspan,
        IImmutableDataManager immutableDataManager
    )
    {
        var result = new List<PrintImage>();
        // A null or empty collection yields an empty list without touching the settings or the
        // data manager.
        if (!imageCollection.IsNullOrEmpty())
        {   
            // Example: columns 1 to 5 sum to 76 and all columns to 96, so the target is the print
            // width scaled by 76 out of 96.
            var targetWidth = settings.PageSetup.GetPrintWidth() * (fiveColumnWidths.Skip(column).Take(colspan).Sum(x => x.RelativeWidth) / fiveColumnWidths.Sum(x => x.RelativeWidth));
            // The configured image size setting then derives the actual image width from this
            // available width.
            var width = settings.ImageSize.GetImageWidth((float)targetWidth);
            foreach (var imageView in imageCollection)
            {
                var data = GetImageDataOrNull(imageView, immutableDataManager);
                if (data is not null)
                {
                    PrintImageData.ResolveImageFromBinary(data, width, out var img, out var source);
                    images.Add(source);
                    result.Add(img);
                }
            }
        }
        return result;
    }




    /// <summary>
    /// Only the services listed in the fields are kept; the client status service and metadata
    /// resolver manager are taken as parameters but not stored.
    /// </summary>
    public WizardDocumentationPrintout(
            IUITranslator translator,
            ITranslatorManager translatorManager,
            IPdfFactory pdfFactory,
            IMessageViewer messageViewer,
            IWpfBinaryPrintDocumentViewerManager printDocumentViewer,
            IDispatcher dispatcher,
            Seldavio.UI.Wpf.ClientStatus.IClientStatusService clientStatusService,
            Seldavio.Services.Meta.IPropertyMetadataResolverManager metaResolverManager,
            IUserHostVariableService userHostVariableService,
            ILicenseService licenseService
    )
    {
        this.translator = translator;
        this.translatorManager = translatorManager;
        this.pdfFactory = pdfFactory;
        this.messageViewer = messageViewer;
        this.printDocumentViewer = printDocumentViewer;
        this.dispatcher = dispatcher;
        this.userHostVariableService = userHostVariableService;
        this.licenseService = licenseService;
    }

    /// <summary>
    /// Returns a deferred result; an unsuccessful result makes Print finish without building a
    /// document.
    /// </summary>
    private IDeferred<ITryResult<FlexiblePrintDocumentSettings>> GetSettings()
    {
        return PrintTemplateHelper.GetSettings(
            SETTINGS_KEY,
            userHostVariableService,
            translator,
            DefaultPrintSettingsWindow.SettingFlag.All
        );
    }

    private OperationResult<FlexiblePrintDocumentModel> GetDocumentData(FlexiblePrintDocumentSettings settings, IWizardData data)
    {
        // A language chosen in the settings takes priority; otherwise the UI translator is used,
        // so the printout can be in a different language from the screen.
        var translator = (
            settings.Language.HasValue ?
            translatorManager.GetTranslator(settings.Language.Value) :
            this.translator
        );

        // Textsträng som ska förekomma på dokumentet
        var title = translator.Translate("Bedömningsunderlag¤");

        // Filled by GetAssessmentBasisGroup and then by the footer, and passed to the model so it
        // has every image that the cells and footer refer to.
        var images = new List<PrintImageData>();

        // Group order sets the printed section order: summary, assessment basis, then result.
        var groups = new List<PrintGroupLevel1>
            {
                GetSummaryGroup(translator, data.Documentation),
                GetAssessmentBasisGroup(translator, data, images, settings),
                GetResultGroup(translator, data.Documentation),
            };
        var headerAndFooter = GetHeaderAndFooter(translator,
                                                 title,
                                                 licenseService,
                                                 settings 
                                                 );

        // Footer images are added after the group images, so the model's list holds both.
        images.AddRange(headerAndFooter.Images);
        // The same title is used as the document header and in the footer.
        return new FlexiblePrintDocumentModel(
           settings,
           headerAndFooter.PageHeader,
           headerAndFooter.PageFooter,
           new PrintHeader(
               title
           ),
           groups,
           images
       ).AsSuccess();
    }

    /// <summary>
    /// Builds no page header (null) and the default footer with the logo, application version,
    /// licensee company and title. An absent license state or company gives an empty company
    /// string.
    /// </summary>
    public static PrintTemplateHelper.HeaderAndFooter GetHeaderAndFooter(Globalization.ITranslator translator,
                                                         string title,
                                                         ILicenseService licenseService,
                                                         IPrintSettingsPage printSettings)
    {
        var images = new List<PrintImageData>();
        var logo = PrintTemplateHelper.GetLogoImage();
        var footer = PrintPageHeaderFooter.GetDefaultFooter(
            translator,
            logo,
            ApplicationConstants.APPLICATION_VERSION,
            licenseService.GetState()?.LicenseeInfo?.Company ?? string.Empty,
            title,
            printSettings,
            out var footerImageData
        );
        // The footer may have no image data, in which case the images list stays empty.
        if (footerImageData is not null)
            images.Add(footerImageData);

        return new PrintTemplateHelper.HeaderAndFooter(null, footer, images);
    }


    /// <summary>
    /// Skriv ut dokument!
    /// </summary>
    public IDeferred<ZenonEmpty> Print(IWizardData wizardData)
    {
        // Completed later by one of three paths: the viewer's result, the message viewer's result,
        // or directly with ZenonEmpty when settings are not obtained.
        Deferred<ZenonEmpty> deferred = new();

        GetSettings()
        .AddCallback(settings =>
        {
            // When the settings result is not successful, nothing is printed and the deferred
            // completes empty instead of showing an error.
            if (settings.Success)
            {
                // Async.Do takes a work delegate that builds the model and PDF, and a second
                // delegate that receives the result.
                Async.Do(
                    () =>
                    {
                        var model = GetDocumentData(settings.Value, wizardData);
                        // The OperationResult is tested by its implicit truth value: a successful
                        // model goes to the PDF factory.
                        if (model)
                        {
                            return pdfFactory.CreatePdf(model.Value);
                        }
                        // A failed model is turned into a failed BinaryPrintDocument result, so
                        // the same handler below can show its message.
                        return model.As<BinaryPrintDocument>();
                    },
                    res =>
                    {
                        // Viewing the PDF or showing a message goes through the dispatcher, since
                        // both are UI actions.
                        dispatcher.Invoke(() =>
                        {
                            // The deferred follows the viewer or the message box, so callers
                            // finish only when that UI step completes.
                            if (res)
                                deferred.Follow(printDocumentViewer.ViewDocument(res.Value, "Bedömningsunderlag¤".ToTranslatable()));
                            else
                                deferred.Follow(messageViewer.ShowMessage(res.Message));
                        });
                    });
            }
            else
            {
                deferred.Complete(ZenonEmpty.Empty);
            }
        });

        return deferred;
    }
}
