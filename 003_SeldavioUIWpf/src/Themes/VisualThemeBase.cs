/*
 * Builds and caches a font, colour map, layout and optional size bounds for each visual element,
 * for themes that derive from this base. Each style is built in three layers: shared base values,
 * then adjustments for the element's group, then overrides for that exact element. Elements belong
 * to the same group when their enum values fall in the same block of one hundred. Derived themes
 * supply only the colours: a base colour map, group and element colour maps, border colours and a
 * palette. Built styles are stored per theme instance, so each derived theme keeps its own set.
 */
using Seldavio.Toolbox.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes;

/// <summary>
/// Derived classes choose every colour, while sizes, margins and font changes come only from
/// Create, so all themes share the same geometry.
/// </summary>
public abstract class VisualThemeBase : ICeVisualTheme
{
    /// <summary>
    /// This name is used to build the static FontFamily below, which every element's base font
    /// uses.
    /// </summary>
    public const string FONT_FAMILY_NAME = "Segoe UI";

    /// <summary>
    /// Holds one style per element after its first request, per theme instance, so Create runs
    /// again only for elements not yet stored.
    /// </summary>
    private readonly Dictionary<CeVisualElement, CeElementStyle> knownStyles = [];

    /// <summary>
    /// Static, so one FontFamily object is shared by all theme instances and all styles.
    /// </summary>
    private static readonly FontFamily FontFamily = new(FONT_FAMILY_NAME);

    /// <summary>
    /// Starting font for every element: 13.5 in size, normal weight and style; multipliers in
    /// Create scale from this value.
    /// </summary>
    private static readonly CeFont baseFont = new(FontFamily, 13.5, FontWeights.Normal, FontStyles.Normal);
    /// <summary>
    /// Starting layout for every element; cases that use new Thickness replace this margin
    /// entirely, while Set* calls derive from it.
    /// </summary>
    private static readonly CeLayout baseLayout = new(0, new Thickness(16, 5, 16, 5), 0, Brushes.Transparent);

    /// <summary>
    /// Each entry stands for its hundred block; Create gives an element the group colour map of the
    /// first entry here that shares its block.
    /// </summary>
    private static readonly IReadOnlyList<CeVisualElement> groups =
        [
        CeVisualElement.RichButton,
        CeVisualElement.RecentDocumentBlock,
        CeVisualElement.Navigation,
        CeVisualElement.Button,
        CeVisualElement.AboutCaption,
        CeVisualElement.RiskCollectionEditor,
        CeVisualElement.Form,
        CeVisualElement.TextBoxWithLabel,
        CeVisualElement.SearchResult,
        CeVisualElement.ToolTip,
        CeVisualElement.TechnicalDocumentation,
        CeVisualElement.Tab,
        CeVisualElement.Wizard
        ];

    /// <summary>
    /// Explicit interface implementation, so this property is reachable only through an
    /// ICeVisualTheme reference, not through the class type.
    /// </summary>
    FontFamily ICeVisualTheme.DefaultFontFamily => FontFamily;

    /// <summary>
    /// Called once for each Create call, so a derived theme can return a fresh map each time.
    /// </summary>
    protected abstract CeColorMap GetBaseColorMap();

    public abstract IColorPalette ColorPalette { get; }

    /// <summary>
    /// Last colour hook before the switch; the default passes through the map produced by the base
    /// and group steps unchanged.
    /// </summary>
    protected virtual CeColorMap GetElementMap(CeVisualElement element, CeColorMap defaultColor)
    {
        return defaultColor;
    }

    /// <summary>
    /// Receives the group's representative element from the groups list, not the element being
    /// styled, and the base map to adjust.
    /// </summary>
    protected abstract CeColorMap GetGroupColorMap(CeVisualElement element, CeColorMap defaultColor);

    /// <summary>
    /// Called only by switch cases that set a BorderBrush, with the map that already includes the
    /// group and element colour steps.
    /// </summary>
    protected abstract Color GetBorderColor(CeVisualElement element, CeColorMap colorMap);

    /// <summary>
    /// Create is wrapped in a lambda so it runs only when GetOrAdd calls the factory; styles are
    /// then reused on later requests for the same element.
    /// </summary>
    public ICeElementStyle GetStyle(CeVisualElement element)
    {
        return knownStyles.GetOrAdd(element, () => Create(element));
    }

    /// <summary>
    /// Order matters: colours go base, then group, then element, then the border hooks; font and
    /// layout go base, then group, then element case, with each step starting from the previous
    /// result.
    /// </summary>
    private CeElementStyle Create(CeVisualElement element)
    {
        #region Liste de fonctions de test

        // Integer division drops the last two digits, so enum values 300 and 342 both give 3 and
        // match, while 399 and 400 give 3 and 4 and do not.
        bool isSameGroup(CeVisualElement item1, CeVisualElement item2)
        {
            return (int)item1 / 100 == (int)item2 / 100;
        }

        #endregion Liste de fonctions de test

        // Font and layout are records, so each "with" below makes a changed copy and the static
        // base values stay untouched.
        var font = baseFont;
        var colorMap = GetBaseColorMap();
        var layout = baseLayout;
        // The size bounds stay null unless a switch case sets them, and null is passed through to
        // CeElementStyle unchanged.
        double? maxWidth = null;
        double? minWidth = null;
        double? maxHeight = null;
        double? minHeight = null;

        // The break stops after the first match, so an element gets at most one group colour map,
        // even if several entries share its block.
        foreach (var groupElement in groups)
        {
            if (isSameGroup(element, groupElement))
            {
                // The group entry is passed, not the element itself, so every member of a group
                // receives the same group adjustment.
                colorMap = GetGroupColorMap(groupElement, colorMap);
                break;
            }
        }

        // Group font changes compound with the switch below: an element in this group that also
        // has a case multiplying by 0.8 ends at 13.5 × 1.1 × 0.8 = 11.88.
        if (isSameGroup(element, CeVisualElement.Button))
        {
            font = font with { Weight = FontWeights.SemiBold, Size = font.Size * 1.1 };
        }

        // Top and bottom come from the current margin, so they start from the base margin; a later
        // switch case can still replace them.
        if (isSameGroup(element, CeVisualElement.AboutCaption))
        {
            layout = layout with { Margin = layout.Margin.SetBottom(1.0).SetTop(1.0) };
        }

        // Group margins in this and the following blocks are only defaults; a switch case for the
        // same element that builds a new Thickness replaces them.
        if (isSameGroup(element, CeVisualElement.RiskCollectionEditor))
        {
            layout = layout with { Margin = new Thickness(1.0, 1.0, 1.0, 1.0) };
        }

        if (isSameGroup(element, CeVisualElement.TechnicalDocumentation))
        {
            layout = layout with { Margin = new Thickness(1.0, 1.0, 1.0, 1.0) };
        }

        if (isSameGroup(element, CeVisualElement.Form))
        {
            layout = layout with { Margin = new Thickness(1.0, 1.0, 1.0, 1.0) };
        }

        // Sets both radius and margin for the whole group; the label cases below change only the
        // margin's top and bottom, which start from these values.
        if (isSameGroup(element, CeVisualElement.TextBoxWithLabel))
        {
            layout = layout with { CornerRadius = 2, Margin = new Thickness(4, 2, 4, 2) };
        }

        if (isSameGroup(element, CeVisualElement.ToolTip))
        {
            // Gives a margin of 12 left and right and 14 top and bottom to every tooltip element;
            // the tooltip cases below change only the font.
            layout = layout with { CornerRadius = 5, Margin = new Thickness(12, 14, 12, 14) };
        }

        if (isSameGroup(element, CeVisualElement.Wizard))
        {
            layout = layout with { Margin = new Thickness(0, 6, 0, 6) };
        }

        // Runs after the group step and before the switch, so GetBorderColor calls below see the
        // map as the derived theme adjusted it for this element.
        colorMap = GetElementMap(element, colorMap);

        // Each case starts from the font and layout left by the group step; elements without a
        // case keep those values and no size bounds.
        switch (element)
        {
            case CeVisualElement.RichButtonCaption:
                // 13.5 × 1.3 gives 17.55 when the group step has left the base font unchanged.
                font = font with { Size = font.Size * 1.3 };
                layout = layout with { Margin = layout.Margin.SetTop(7.0).SetLeft(4.0) };
                break;

            case CeVisualElement.RichButtonText:
                layout = layout with { Margin = layout.Margin.SetTop(0.0).SetLeft(4.0) };
                break;

            case CeVisualElement.RichButton:
                // The radius here and the new margin replace any values the group step set.
                layout = layout with { CornerRadius = 8, Margin = new Thickness(25, (4), 16, 6) };
                break;

            case CeVisualElement.RecentDocumentBlock:
                layout = layout with { CornerRadius = 8, Margin = new Thickness(25, (4), 16, 6) };
                break;

            case CeVisualElement.RecentDocumentBlockText:
                layout = layout with { Margin = layout.Margin.SetTop(0.0).SetLeft(12) };
                break;

            case CeVisualElement.RecentDocumentBlockCaption:
                font = font with { Size = font.Size * 1.3 };
                layout = layout with { Margin = layout.Margin.SetTop(7.0).SetLeft(12) };
                break;

            // Setting both min and max to 18 fixes this element at 18 by 18.
            case CeVisualElement.SmallImageButton:
                layout = layout with { CornerRadius = 2, Margin = new Thickness(2, (2), (2), (2)) };
                minHeight = 18f;
                maxHeight = 18f;
                maxWidth = 18f;
                minWidth = 18f;
                break;

            case CeVisualElement.SmallButton:
                // The border colour is taken from the map after the element step, and the fixed
                // height of 24 comes from equal min and max, while width only has a lower bound of
                // 90.
                layout = layout with { CornerRadius = 20, Margin = new Thickness(6, 2, 6, 2), BorderBrush = GetBorderColor(element, colorMap).ToBrush(), BorderThickness = 1 };
                font = font with { Size = font.Size * 0.8 };
                minHeight = 24;
                maxHeight = 24;
                minWidth = 90;
                break;

            case CeVisualElement.SmallButtonCaption:
                font = font with { Size = font.Size * 0.8 };
                layout = layout with { CornerRadius = 20, Margin = new Thickness(6, 2, 6, 2), BorderBrush = GetBorderColor(element, colorMap).ToBrush(), BorderThickness = 1 };
                break;

            case CeVisualElement.SmallImageButtonSecondary:
                layout = layout with { CornerRadius = 2, Margin = new Thickness(2, (2), (2), (2)) };
                minHeight = 18f;
                maxHeight = 18f;
                maxWidth = 18f;
                minWidth = 18f;
                break;

            case CeVisualElement.StartPageSubHeader:
                font = font with { Size = font.Size * 1.1, Weight = FontWeights.SemiBold };
                layout = layout with { Margin = new Thickness(22, (16), 22, 6) };
                break;

            case CeVisualElement.NavigationButtonText:
                font = font with { Size = font.Size * (1) };
                layout = layout with { Margin = new Thickness(0, (4), 0, 4) };
                break;

            // If the element falls in the Button block, it already has the SemiBold font at 14.85
            // from the group step; this case adds a border and a fixed height of 34 with a minimum
            // width of 90.
            case CeVisualElement.Button:
                layout = layout with { CornerRadius = 6, Margin = new Thickness(16, 12, 16, 12), BorderBrush = GetBorderColor(element, colorMap).ToBrush(), BorderThickness = 1 };
                minHeight = 34;
                maxHeight = 34;
                minWidth = 90;
                break;

            case CeVisualElement.ContextMenu:
                font = font with { Size = font.Size * (1) };
                layout = layout with { Margin = new Thickness(10, 3, 10, 3) };
                break;

            case CeVisualElement.MessageBox:
                font = font with { Size = font.Size * 1.3 };
                break;

            case CeVisualElement.Label:
                layout = layout with { Margin = new Thickness(8, 2, 8, 2) };
                break;

            case CeVisualElement.ComboBox:
                layout = layout with { Margin = new Thickness(8, 2, 8, 2) };
                minHeight = 22;
                maxHeight = 22;
                break;

            case CeVisualElement.AboutCaption:
                // If the base size holds, 13.5 × 1.6 gives 21.6; Light weight replaces any weight
                // set earlier.
                font = font with { Size = font.Size * 1.6, Weight = FontWeights.Light };
                break;

            case CeVisualElement.AboutText:
                font = font with { Size = font.Size * 1.1 };
                break;

            case CeVisualElement.RiskCollectionEditorTitle:
                font = font with { Size = font.Size * 1.7 };
                layout = layout with { Margin = layout.Margin.SetTop(16.0) };
                break;

            case CeVisualElement.RiskCollectionEditorSubTitle:
                // 13.5 × 0.8 gives 10.8; the style is set to Normal explicitly, so any earlier
                // style is overridden.
                font = font with { Size = font.Size * 0.8, Style = FontStyles.Normal, Weight = FontWeights.UltraLight };
                layout = layout with { Margin = layout.Margin.SetTop(3.0) };
                break;

            case CeVisualElement.RiskCollectionEditorCollectionInfoName:
            case CeVisualElement.RiskCollectionEditorCollectionInfoValue:
                font = font with { Size = font.Size * 1.0 };
                // Both elements share this case, so their name and value parts get the same font
                // and margin.
                layout = layout with { Margin = layout.Margin.SetTop(4.0).SetRight((30)) };
                break;

            case CeVisualElement.RiskCollectionEditorHeader:
                font = font with { Size = font.Size * 1.1, Weight = FontWeights.SemiBold };
                layout = layout with { Margin = layout.Margin.SetTop(12.0).SetBottom(4.0) };
                break;

            case CeVisualElement.RiskItemEditor:
                layout = layout with { Margin = new Thickness((0)), CornerRadius = 6, BorderBrush = GetBorderColor(element, colorMap).ToBrush(), BorderThickness = 0.5 };
                break;

            // Three elements from different editors share one header look, with a border taken
            // from each element's own colour map.
            case CeVisualElement.RiskItemEditorHeader:
            case CeVisualElement.MeasurePlanItemEditorHeader:
            case CeVisualElement.TechnicalDocumentationBlockHeader:
                font = font with { Size = font.Size * 1.2, Weight = FontWeights.SemiBold };
                layout = layout with { Margin = new Thickness(10, (12), 10, 6), CornerRadius = 6, BorderBrush = GetBorderColor(element, colorMap).ToBrush(), BorderThickness = (1) };
                break;

            // For these group members, the margin of 1 set in the group step is replaced by 30 on
            // every side.
            case CeVisualElement.TechnicalDocumentation:
            case CeVisualElement.RiskCollectionEditor:
                layout = layout with { Margin = new Thickness(30, (30), 30, 30) };
                break;

            case CeVisualElement.RiskItemEditorQuestion:
            case CeVisualElement.TechnicalDocumentationRowHeader:
                layout = layout with { Margin = new Thickness(10, (9), 10, 4) };
                break;

            case CeVisualElement.RiskItemEditorQuestionPreAnswerNotes:
                layout = layout with { Margin = new Thickness(33, (3), 10, 2) };
                font = font with { Weight = FontWeights.Light, Style = FontStyles.Italic };
                break;

            case CeVisualElement.RiskItemEditorTextbox:
                layout = layout with { Margin = new Thickness((4), (5), (2), (4)), BorderBrush = GetBorderColor(element, colorMap).ToBrush(), BorderThickness = (0.5) };
                break;

            case CeVisualElement.RiskItemEditorLink:
                layout = layout with { Margin = new Thickness((4), (5), (2), (4)), BorderBrush = GetBorderColor(element, colorMap).ToBrush(), BorderThickness = (0.5), CornerRadius = 8 };
                font = font with { Weight = FontWeights.Normal };
                break;

            case CeVisualElement.RiskItemEditorRiskListColumnHeader:
                layout = layout with { Margin = new Thickness(10, (8), (10), 5) };
                font = font with { Weight = FontWeights.Bold };
                break;

            case CeVisualElement.RiskItemEditorRiskListHeader:
                layout = layout with { Margin = new Thickness(10, (8), (10), 5) };
                font = font with { Weight = FontWeights.Bold, Size = font.Size * 1.2 };
                break;

            case CeVisualElement.MeasurePlanItemEditor:
                layout = layout with { Margin = new Thickness((0)), CornerRadius = 6, BorderBrush = GetBorderColor(element, colorMap).ToBrush(), BorderThickness = 0.5 };
                break;

            case CeVisualElement.MeasurePlanRiskSourceHeader:
                font = font with { Size = font.Size * 0.8, Style = FontStyles.Italic };
                layout = layout with { Margin = new Thickness((6), (2), (6), 2) };
                break;

            case CeVisualElement.MeasurePlanRiskSourceStaticField:
                layout = layout with { Margin = new Thickness((6), (2), (6), 2) };
                break;

            case CeVisualElement.MeasurePlanMeasureType:
                font = font with { Style = FontStyles.Italic };
                layout = layout with { Margin = new Thickness((6), (2), (6), 2) };
                break;

            case CeVisualElement.MeasurePlanMeasureIndex:
                layout = layout with { Margin = new Thickness((6), (6), (6), (6)) };
                break;

            case CeVisualElement.MeasurePlanMeasuresListHeader:
                layout = layout with { Margin = new Thickness((6), (14), 10, 5) };
                font = font with { Weight = FontWeights.Bold, Size = font.Size * 1.2 };
                break;

            case CeVisualElement.ImageBarElement:
                // Only the thickness is set, so the border keeps whatever brush the base layout
                // holds, because no GetBorderColor call is made here.
                layout = layout with { Margin = new Thickness((8), (8), (8), (8)), CornerRadius = 6, BorderThickness = (0.7) };
                break;

            case CeVisualElement.TextBoxWithLabel_Label:
                // 13.5 × 0.7 gives 9.45; the top and bottom margins start from the margin the
                // TextBoxWithLabel group set, 4,2,4,2.
                font = font with { Size = font.Size * 0.7 };
                layout = layout with { Margin = layout.Margin.SetTop(2.0).SetBottom(1.0) };
                break;

            case CeVisualElement.TextBoxWithLabel_Label_Verified_Measure:
                font = font with { Size = font.Size * 0.7 };
                layout = layout with { Margin = layout.Margin.SetTop(2.0).SetBottom(1.0) };
                break;
            case CeVisualElement.RiskAssessmentButton:
                layout = layout with { CornerRadius = 6 };
                font = font with { Size = font.Size * 1.0 };
                break;

            case CeVisualElement.TableOfContents:
                font = font with { Size = font.Size * 1.1 };
                break;

            case CeVisualElement.SearchResultContext:
                font = font with { Size = font.Size * 0.7, Weight = FontWeights.Bold };
                break;

            case CeVisualElement.SearchResultItems:
                font = font with { Size = font.Size * 1.1 };
                break;

            case CeVisualElement.Tab:
                font = font with { Size = font.Size * 1.2 };
                layout = layout with { Margin = new Thickness(10, 8, 10, 6) };
                break;

            case CeVisualElement.WizardPageHeader:
                // Doubling the base gives 27 when no group step changed the size.
                font = font with { Size = font.Size * 2d };
                layout = layout with { Margin = layout.Margin.SetLeft(0.0).SetTop(7.0) };
                break;

            case CeVisualElement.WizardSubHeader:
                font = font with
                {
                    Size = font.Size * 1.3,
                    Weight = FontWeights.SemiBold
                };
                break;

            case CeVisualElement.WizardText:
                font = font with
                {
                    Size = font.Size
                };
                break;

            case CeVisualElement.WizardOption:
                font = font with
                {
                    Size = font.Size * 1.3
                };
                break;

            case CeVisualElement.Wizard:
                layout = layout with { Margin = new Thickness(0, 6, 0, 6) };
                break;

            case CeVisualElement.RiskAssessmentEN_ISO_Note:
                font = font with { Size = font.Size * 0.8, Style = FontStyles.Italic };
                layout = layout with { Margin = new Thickness(16, 2, 8, 2) };
                break;

            case CeVisualElement.ToolTip:
                font = font with { Size = font.Size * 1.1 };
                break;

            case CeVisualElement.ToolTipSmallDetails:
                font = font with
                {
                    Size = font.Size * 0.9,
                    Style = FontStyles.Italic,
                };
                break;

            case CeVisualElement.ToolTipCaption:
                font = font with
                {
                    Size = font.Size * 1.3,
                    Weight = FontWeights.SemiBold
                };
                break;

            case CeVisualElement.GenericRiskGridCell:
                font = font with { Size = font.Size * 0.9, Weight = FontWeights.Normal };
                layout = layout with { Margin = new Thickness(5, 2, 5, 2) };
                break;

            // Thickness(24) applies the same value on all four sides, replacing the group margin
            // of 1.
            case CeVisualElement.Form:
                layout = layout with
                {
                    Margin = new Thickness(24)
                };
                break;

            case CeVisualElement.FormMainTitle:
                font = font with
                {
                    Size = font.Size * 2,
                    Weight = FontWeights.Normal
                };

                layout = layout with
                {
                    Margin = new Thickness(3, 20, 3, 6)
                };
                break;

            case CeVisualElement.FormSubTitle:
                font = font with
                {
                    Size = font.Size * 1,
                    Weight = FontWeights.Bold
                };

                layout = layout with
                {
                    Margin = new Thickness(3, 12, 3, 6)
                };
                break;

            case CeVisualElement.FormGroupHeader:
                font = font with
                {
                    Size = font.Size * 1.7,
                    Weight = FontWeights.Normal
                };

                layout = layout with
                {
                    Margin = new Thickness(3, 22, 3, 6)
                };
                break;

            case CeVisualElement.FormNoContentLabel:
                font = font with
                {
                    Size = font.Size * 1.2,
                    Style = FontStyles.Italic
                };
                layout = layout with
                {
                    Margin = new Thickness(24)
                };
                break;

            // The "or" pattern matches either element, the same as two stacked case labels.
            case CeVisualElement.FormParagraph or CeVisualElement.FormEditor:
                layout = layout with
                {
                    Margin = new Thickness(3, 6, 3, 3)
                };
                break;
            case CeVisualElement.FormLabel:
                layout = layout with
                {

                    Margin = new Thickness(3, 9, 3, 3)
                };
                break;

            case CeVisualElement.RiskAssessmentWindowCaption:
                font = font with
                {
                    Size = font.Size * 1.2,
                    Weight = FontWeights.SemiBold
                };

                layout = layout with
                {
                    Margin = new Thickness(10, 8, 10, 6),
                    CornerRadius = 6
                };
                break;

            case CeVisualElement.RiskAssessmentWindowToggleHelpText:
                layout = layout with
                {
                    Margin = new Thickness(10, 8, 10, 6),
                    CornerRadius = 6
                };
                break;

            case CeVisualElement.RiskAssessmentWindowToggleButton:
                layout = layout with
                {
                    Margin = new Thickness(2, 8, 10, 6),
                    CornerRadius = 6
                };
                break;

            // These elements keep only the base and group results and have no size bounds.
            case CeVisualElement.None:
            default:
                break;
        }

        // One value is built per element and stored by GetStyle, so every later caller gets the
        // same instance.
        return new CeElementStyle(font, colorMap, layout, maxWidth, minWidth, maxHeight, minHeight);
    }
}

/// <summary>
/// A record with value equality that carries the resolved style; a null width or height bound means
/// Create set no limit for that dimension.
/// </summary>
public sealed record CeElementStyle(
    ICeFont Font,
    ICeColorMap ColorMap,
    ICeLayout Layout,
    double? MaxWidth,
    double? MinWidth,
    double? MaxHeight,
    double? MinHeight
    ) : ICeElementStyle;
