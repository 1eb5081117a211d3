/*
 * Names each styled kind of UI element. A visual theme's GetStyle takes one of these members and
 * returns its font, color map, layout and size limits. Members are grouped in blocks of hundreds
 * by area. Within a block, any member without a value counts up by one from the previous member.
 */
namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// A single element, a text label, is a combination of.
    ///  color
    ///  background
    ///  border-stroke
    ///  border-fill
    ///  margin
    ///.  font
    ///.  font-size
    ///.  font-style
    ///.  font-weight
    /// These combinations are just really design decisions and has to be taken from a
    /// UX-perspective.
    /// </summary>
    public enum CeVisualElement
    {
        /// <summary>
        /// None is 0, which is also the value of a default-initialized CeVisualElement.
        /// </summary>
        None,

        /// <summary>
        /// For example, RichButton is 100, so RichButtonCaption is 101, RichButtonText is 102 and
        /// RichButtonImage is 103.
        /// </summary>
        RichButton = 100,
        RichButtonCaption,
        RichButtonText,
        RichButtonImage,

        RecentDocumentBlock = 200,
        RecentDocumentBlockCaption,
        RecentDocumentBlockText,

        SmallImageButton = 300,
        SmallImageButtonSecondary,
        SmallButton,
        SmallButtonCaption,

        StartPageSubHeader = 400,

        Navigation = 500,
        NavigationButton,
        NavigationButtonText,
        MenuItems,
        MainContent,

        SettingsTabTitle = 600,

        Button = 700,
        ButtonCaption,
        MainButton,
        MetadataEdit_OpenButton,
        TitleButton,
        CancelButton,

        ContextMenu = 800,

        MessageBox = 900,

        Label = 1000,
        MainTextBlock,
        TextHeadline,
        TextHeadlineBlue,
        TextCaptionBlue,
        AlmostInvisibleText,
        RulerUnits,

        ComboBox = 1100,

        AboutCaption = 1200,
        AboutText,
        AboutLink,

        /// <summary>
        /// This block runs from 1600 to 1605 and ends with RiskCollectionEditorHeader at 1605.
        /// </summary>
        RiskCollectionEditor = 1600,
        RiskCollectionEditorTitle,
        RiskCollectionEditorSubTitle,
        RiskCollectionEditorCollectionInfoName,
        RiskCollectionEditorCollectionInfoValue,
        RiskCollectionEditorHeader,

        /// <summary>
        /// Values here are set out of declaration order. RiskItemEditorHeader is 1606, so
        /// RiskItemEditorQuestion is 1607 and RiskItemEditorRiskListColumnHeader is 1608. The
        /// explicit values 1609 to 1613 fill the rest, so 1600 to 1613 holds no duplicates.
        /// Changing one explicit value here can make two members equal.
        /// </summary>
        RiskItemEditor = 1611,
        RiskItemEditorHeader = 1606,
        RiskItemEditorQuestion,
        RiskItemEditorRiskListColumnHeader, 
        RiskItemEditorRiskListHeader = 1612,
        RiskItemEditorQuestionPreAnswerNotes = 1609,
        RiskItemEditorTextbox = 1610,
        RiskItemEditorLink = 1613,

        MeasurePlanItemEditor = 1619,
        MeasurePlanItemEditorHeader = 1620,
        MeasurePlanRiskSourceHeader = 1621,
        MeasurePlanRiskSourceStaticField = 1622,
        MeasurePlanMeasureType = 1623,
        MeasurePlanMeasureIndex = 1624,
        MeasurePlanItemIsDecided = 1625,
        MeasurePlanMeasuresListHeader = 1626,
        /// <summary>
        /// Counting resumes from 1626. MeasurePlanEditor_ItemBorder is 1627, and the run ends with
        /// MilabelInfo at 1637.
        /// </summary>
        MeasurePlanEditor_ItemBorder,
        MeasurePlanEditor_ItemText,
        MeasurePlanEditor_ItemContentHeader,
        MeasurePlanEditor_ItemContentText,
        MeasurePlanEditor_ItemContentSubtab,
        MTypeLabel,
        MttlabelInfo,
        MttextInfo,
        MDecidedLabel,
        MvlabelInfo,
        MilabelInfo,
        /// <summary>
        /// MeasureTable jumps to 1640, leaving 1638 and 1639 unused. MeasurePreQuestion ends the
        /// block at 1645.
        /// </summary>
        MeasureTable = 1640,
        MeasureTableCaption,
        MeasureTableCell,
        MeasureTableCellContent,
        MeasureTableLink,
        MeasurePreQuestion,

        ImageBar = 1700,
        ImageBarElement = 1701,
        ImageBarV2 = 1702,

        TextBoxWithLabel = 1800,
        TextBoxWithLabel_Label,
        TextBoxWithLabel_Text,
        TextBoxWithLabel_Label_Verified_Measure,
        
        RiskAssessmentButton = 1900,

        ToggleButton = 2000,
        CeToggleButtonNA,

        TableOfContents = 2100,

        SearchResult = 2200,
        SearchResultContext,
        SearchResultItems,

        SearchTextBox = 2300,
        SearchPaneTextbox,

        ToolTip = 2400,
        ToolTipCaption,
        ToolTipSmallDetails,

        GenericRiskGridCell = 2500,

        Form = 2700,
        FormNoContentLabel,
        FormMainTitle,
        FormSubTitle,
        FormGroupHeader,
        FormParagraph,
        FormEditor,
        FormLabel,

        RiskAssessmentEN_ISO_Note = 2800,

        RiskAssessmentWindowCaption = 2900,
        RiskAssessmentWindowToggleHelpText,
        RiskAssessmentWindowToggleButton,

        TechnicalDocumentation = 3100,
        TechnicalDocumentationBlockHeader,
        TechnicalDocumentationSubHeader,
        TechnicalDocumentationEditor,
        TechnicalDocumentationRowHeader,
        TechnicalDocumentationHeader,

        Tab = 3200,
        TabLine,
        RiskItemTabControl,

        Wizard= 3300,
        WizardPageHeader,
        WizardText,
        WizardOption,
        WizardSubHeader
    }
}
