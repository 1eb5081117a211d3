/*
 * Draws a fixed-size tile that summarises one risk assessment and, when interactive, opens the
 * assessment editor on click. RiskAssessmentButtonController picks the before or after assessment
 * of an IRiskSource, coercing the method to one allowed for "after" assessments, and writes edits
 * back into it. The factory's private RiskAssessmentButton lays out up to four caption/value pairs
 * under an overlay that shows the assessment type's name. Text is rebuilt by UpdateText after
 * edits, property changes or a language switch, and each rebuild ends by asking the state handler
 * to repaint through UpdateVisualState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Type = System.Type;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Risks.Editor;

/// <summary>
/// Decides which of the risk source's two assessments a button shows and edits, based on the
/// assessment type fixed at construction.
/// </summary>
public sealed class RiskAssessmentButtonController : IRiskAssessmentButtonController
{
    private AssessmentTypeEnum assessmentType;
    private IRiskSource riskSource;
    private bool isInteractive;

    public RiskAssessmentButtonController(AssessmentTypeEnum assessmentType, IRiskSource riskSource,
        bool isInteractive = true)
    {
        this.assessmentType = assessmentType;
        this.riskSource = riskSource;
        this.isInteractive = isInteractive;
    }

    /// <summary>
    /// Before returns the source's BeforeAssessment as is. After returns AfterAssessment only if
    /// its method is in SelectableAfter; otherwise each read builds a new copy whose method is set
    /// to the first SelectableAfter entry, leaving the stored assessment untouched.
    /// </summary>
    public IRiskAssessment Source
    {
        get
        {
            if (assessmentType == AssessmentTypeEnum.Before)
            {
                return riskSource.BeforeAssessment;
            }

            if (RiskAssessmentMethodExtensions.SelectableAfter.Contains(riskSource.AfterAssessment.Method))
            {
                return riskSource.AfterAssessment;
            }

            var assessment = new RiskAssessment();
            assessment
                .CopyPropertiesFrom(riskSource.AfterAssessment);
            assessment.Method = RiskAssessmentMethodExtensions.SelectableAfter.First();
            return assessment;
        }
    }

    public bool IsInteractive => isInteractive;

    public AssessmentTypeEnum AssessmentType => assessmentType;

    /// <summary>
    /// Seeds the editor. For After, a non-empty after assessment wins, then a non-empty before
    /// assessment (copied with its method coerced as in Source when that method is not selectable
    /// after). Otherwise, including every Before case, BeforeAssessment is returned.
    /// </summary>
    public IRiskAssessment GetDefaults()
    {
        if (assessmentType == AssessmentTypeEnum.After)
        {
            if (!riskSource.AfterAssessment.IsNullOrEmpty())
            {
                return riskSource.AfterAssessment;
            }

            if (!riskSource.BeforeAssessment.IsNullOrEmpty())
            {
                if (RiskAssessmentMethodExtensions.SelectableAfter.Contains(riskSource.BeforeAssessment.Method))
                {
                    return riskSource.BeforeAssessment;
                }

                var assessment = new RiskAssessment();
                assessment
                    .CopyPropertiesFrom(riskSource.BeforeAssessment);
                assessment.Method = RiskAssessmentMethodExtensions.SelectableAfter.First();
                return assessment;
            }
        }

        return riskSource.BeforeAssessment;
    }

    /// <summary>
    /// Every type other than Before gets the after-list of methods.
    /// </summary>
    public IReadOnlyList<RiskAssessmentMethod> GetSelectableMethods()
    {
        if (assessmentType != AssessmentTypeEnum.Before)
        {
            return RiskAssessmentMethodExtensions.SelectableAfter;
        }

        return RiskAssessmentMethodExtensions.SelectableBefore;
    }

    /// <summary>
    /// Copies the edited values into the existing assessment object instead of replacing it, so
    /// whatever already holds that object sees the new values.
    /// </summary>
    public void UpdateSource(IRiskAssessment riskAssessment)
    {
        if (assessmentType == AssessmentTypeEnum.Before)
        {
            riskSource.BeforeAssessment.CopyPropertiesFrom(riskAssessment);
            return;
        }

        riskSource.AfterAssessment.CopyPropertiesFrom(riskAssessment);
    }
}

/// <summary>
/// Builds buttons for controllers; the editor service and translator are fetched from their IC
/// wrappers on each Create call, not in the constructor.
/// </summary>
[AutoRegister]
public sealed class RiskAssessmentButtonFactory : IRiskAssessmentButtonFactory
{
    private IC<IRiskAssessmentEditorService> riskAssessmentEditorService;
    private IC<IUITranslator> translator;

    public RiskAssessmentButtonFactory(IC<IRiskAssessmentEditorService> riskAssessmentEditorService, IC<IUITranslator> translator)
    {
        this.riskAssessmentEditorService = riskAssessmentEditorService;
        this.translator = translator;
    }

    IRiskAssessmentButton IRiskAssessmentButtonFactory.Create(
        IRiskAssessmentButtonController controller)
    {
        return new RiskAssessmentButton(riskAssessmentEditorService.Instance, controller, translator.Instance);
    }

    /// <summary>
    /// Tile layout: a two-row grid with a star column on each side of four auto-sized columns,
    /// captions in row 0 and values in row 1, and an overlay border covering all of it.
    /// </summary>
    private sealed class RiskAssessmentButton : Border, IRiskAssessmentButton, ITranslatableContent
    {
        private readonly IRiskAssessmentButtonController controller;
        private readonly IUITranslator translator;
        private readonly IReadOnlyList<TextBlock> colCaptions;
        private readonly IReadOnlyList<TextBlock> colValues;
        private readonly Border overlay;
        private readonly TextBlock assess;
        private readonly WpfStateHandler wpfStateHandler;
        private readonly ButtonBehaviour buttonBehaviour;
        /// <summary>
        /// Opacity of the overlay while values are shown, so the values stay faintly visible
        /// beneath the label when hovered.
        /// </summary>
        private const double OVERLAY_OPACITY = 0.8;

        public RiskAssessmentButton(IRiskAssessmentEditorService riskAssessmentEditorService,
            IRiskAssessmentButtonController controller, IUITranslator translator)
        {
            this.controller = controller;
            this.translator = translator;
            ICeElementStyle style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RiskAssessmentButton);
            CornerRadius = new CornerRadius(style.Layout.CornerRadius);
            // MinHeight and MaxHeight are both 70, pinning the height; only the width can grow
            // past 70.
            MinWidth = 70.0;
            MinHeight = 70.0;
            MaxHeight = 70.0;
            Grid grid = new Grid()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            grid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(1.0, GridUnitType.Star)
            });
            grid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(1.0, GridUnitType.Star)
            });
            List<TextBlock> source1 = new List<TextBlock>();
            List<TextBlock> source2 = new List<TextBlock>();
            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1.0, GridUnitType.Star)
            });
            // Four slots, at columns 1 to 4; index + 1 skips the left star column. Only the first
            // three captions are semi-bold.
            for (int index = 0; index < 4; ++index)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1.0, GridUnitType.Auto)
                });
                source1.Add(grid.AddElement(new TextBlock()
                    {
                        FontFamily = style.Font.Family,
                        FontSize = style.Font.Size,
                        FontWeight = index < 3 ? FontWeights.SemiBold : FontWeights.Regular,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = new Thickness(3.0, 2.0, 3.0, 2.0)
                    }, index + 1, 0));
                source2.Add(grid.AddElement(new TextBlock()
                    {
                        FontFamily = style.Font.Family,
                        FontSize = style.Font.Size,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = new Thickness(3.0, 2.0, 3.0, 2.0)
                    }, index + 1, 1));
            }

            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1.0, GridUnitType.Star)
            });
            // colCaptions[i] and colValues[i] share column i + 1, and UpdateText relies on both
            // lists having exactly four entries.
            colCaptions = source1;
            colValues = source2;
            assess = new TextBlock()
            {
                Text = GetText(),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextAlignment = TextAlignment.Center,
                FontFamily = style.Font.Family,
                FontSize = style.Font.Size * 1.1,
                FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(0.0, 0.0, 0.0, 0.0),
                TextWrapping = TextWrapping.Wrap
            };
            // The 6 and 2 match the grid's six columns and two rows, so the overlay covers the
            // whole tile.
            overlay = grid.AddElement(new Border()
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Opacity = OVERLAY_OPACITY,
                Child = assess,
                CornerRadius = CornerRadius,
            }, 0, 0, 6, 2);
            // Starts hidden; UpdateVisualState decides its visibility from then on.
            overlay.SetVisibility(false);
            // UpdateVisualState is passed to the handler as the callback that receives the colour
            // pair.
            wpfStateHandler = new WpfStateHandler(this, style, UpdateVisualState);
            wpfStateHandler.UpdateState(false);
            if (controller.IsInteractive)
            {
                // The click opens the editor with the defaults and the methods allowed for this
                // type. Only a successful result is written back and redisplayed; a failed or
                // cancelled edit leaves the source unchanged.
                buttonBehaviour = new ButtonBehaviour(this, wpfStateHandler,
                    e =>
                    {
                        riskAssessmentEditorService.EditAssessment(
                            new RiskAssessmentEditorController(controller.GetDefaults(), 
                                controller.GetSelectableMethods(),
                                controller.AssessmentType)).AddCallback(
                                res =>
                                {
                                    if (res.Success)
                                    {
                                        controller.UpdateSource(res.Value);
                                        UpdateText();
                                    }
                                });
                    });
            }

            // For After assessments whose method is not selectable, Source is a fresh copy, so
            // this subscription watches that copy rather than the stored assessment.
            if (controller.Source is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += (s, e) => { UpdateText(); };
            }

            Child = grid;
            if (controller.IsInteractive)
            {
                Cursor = Cursors.Hand;
            }

            // Fills captions and values once the state handler exists, since UpdateText ends by
            // calling it.
            UpdateText();
        }

        /// <summary>
        /// Builds the overlay label from the translated, upper-cased type name. A name of exactly
        /// two words is split onto two lines, e.g. "AB CD" becomes "AB" and "CD"; one word or three
        /// or more words are left on one line.
        /// </summary>
        private string GetText()
        {
            var text = controller.AssessmentType.GetName().Translate(translator).ToUpper();
            if (!string.IsNullOrEmpty(text))
            {
                var split = text.Split(' ');
                if (split.Length == 2)
                {
                    text = split[0] + Environment.NewLine + split[1];
                }
            }

            return text;
        }

        /// <summary>
        /// The tile counts as active when any value is non-blank. Inactive tiles hide all captions
        /// and values and show the label on a fully opaque overlay at all times. Active tiles show
        /// the values, and the overlay appears only while the mouse is over the tile, at 0.8
        /// opacity.
        /// </summary>
        private void UpdateVisualState(ColorPair colorPair)
        {
            var isActive = colValues.Any(x => !string.IsNullOrWhiteSpace(x.Text));
            foreach (var r  in colCaptions.Concat(colValues))
            {
                r.SetVisibility(isActive);
            }

            if (isActive)
            {
                overlay.Opacity = OVERLAY_OPACITY;
            }
            else
            {
                overlay.Opacity = 1.0;
            }

            overlay.SetVisibility(this.IsMouseOver || !isActive);
            
            // The tile and the overlay get the same background, so the overlay reads as part of
            // the tile rather than a separate box.
            Background = colorPair.Background.ToBrush();
            overlay.Background = colorPair.Background.ToBrush();
            Brush foreground = colorPair.Foreground.ToBrush();
            assess.Foreground = foreground;
            foreach (var r  in colCaptions.Concat(colValues))
            {
                r.Foreground = foreground;    
            }
        }

        /// <summary>
        /// Always builds three rows from the source, then a fourth only for the PLr, Category or
        /// SIL methods and only when that method's value is set. Missing numbers become empty
        /// strings.
        /// </summary>
        private void UpdateText()
        {
            string intToString(int? value)
            {
                if (!value.HasValue)
                {
                    return string.Empty;
                }

                return value.Value.ToString();
            }

            List<Tuple<string, string>> values =
            [
                new(translator.Translate("A¤förkortning riskbedömning"), intToString(controller.Source.Severity)),
                new(translator.Translate("S¤förkortning riskbedömning"),
                    intToString(RiskAssessmentExtensions.GetProbability(controller.Source))),
                new(translator.Translate("R¤förkortning riskbedömning"),
                    intToString(RiskAssessmentExtensions.GetRiskFigure(controller.Source)))
            ];
            // The third value, the one taken from GetRiskFigure, is always bold, overriding its
            // regular weight.
            colValues[2].FontWeight = FontWeights.Bold;
            switch (controller.Source.Method)
            {
                case RiskAssessmentMethod.PLr:
                    var val = controller.Source.GetPLrValues();
                    if (val.HasValue)
                    {
                        values.Add(new("PLr", val.Value.GetPLrName()));
                    }

                    break;
                case RiskAssessmentMethod.Category:
                    var catVal = controller.Source.GetCategoryValues();
                    if (catVal.HasValue)
                    {
                        values.Add(new(translator.Translate("Kat.¤förkortning av kategori"),
                            catVal.Value.GetCategoryText()));
                    }

                    break;
                case RiskAssessmentMethod.SIL:
                    var silVal = controller.Source.GetSILValues();
                    if (silVal.HasValue)
                    {
                        values.Add(new("SIL", silVal.Value.GetSILName().Translate(translator)));
                    }

                    break;
            }

            // Writes every one of the four slots, clearing unused ones, so text left from an
            // earlier method does not linger. With three entries, slot 3 gets empty caption and
            // value.
            for (int i = 0; i < 4; i++)
            {
                colCaptions[i].Text = values.Count > i ? values[i].Item1 : string.Empty;
                colValues[i].Text = values.Count > i ? values[i].Item2 : string.Empty;
            }

            // Repaints with the current pressed state so visibility and opacity follow the new
            // values.
            wpfStateHandler.UpdateState(this.wpfStateHandler.IsPressed);
        }

        /// <summary>
        /// Re-translates both the overlay label and the captions after a language change.
        /// </summary>
        public void UpdateLanguage()
        {
            this.assess.Text = GetText();
            UpdateText();
        }

        FrameworkElement IRiskAssessmentButton.Element => this;
    }

    /// <summary>
    /// Immutable bundle of defaults, allowed methods and type handed to the editor service.
    /// </summary>
    private sealed record RiskAssessmentEditorController(
        IRiskAssessment RiskAssessment,
        IReadOnlyList<RiskAssessmentMethod> SelectableMethods,
        AssessmentTypeEnum AssessmentType) : IRiskAssessmentEditorController;
}
