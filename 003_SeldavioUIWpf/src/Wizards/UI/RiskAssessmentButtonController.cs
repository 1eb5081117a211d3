/*
 * Wraps one risk assessment together with an assessment type and an interactive flag, giving a
 * button the data it shows and a way to write edits back. Reads go through Source and GetDefaults.
 * UpdateSource copies edited values into the same wrapped instance.
 */
#nullable enable

using System.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Wizard;
using Seldavio.Risks.Editor;
using Seldavio.Toolbox.Objects;

namespace Seldavio.UI.Wpf.Wizards.UI;

public sealed class RiskAssessmentButtonController
    : IRiskAssessmentButtonController
{
    private readonly AssessmentTypeEnum assessmentType;
    private readonly bool isInteractive;
    private readonly IRiskAssessment _riskAssessment;

    /// <summary>
    /// isInteractive defaults to true, so callers pass false only when they want a non-interactive
    /// button.
    /// </summary>
    public RiskAssessmentButtonController
    (
        AssessmentTypeEnum assessmentType,
        IRiskAssessment riskAssessment,
        bool isInteractive = true
    )
    {
        this.assessmentType = assessmentType;
        this.isInteractive = isInteractive;
        _riskAssessment = riskAssessment;
    }

    public IRiskAssessment Source => _riskAssessment;

    public bool IsInteractive => isInteractive;

    public AssessmentTypeEnum AssessmentType => assessmentType;

    public IRiskAssessment GetDefaults()
    {
        // For the After type, a non-empty assessment is handed back unchanged.
        if (assessmentType == AssessmentTypeEnum.After)
        {
            if (!_riskAssessment.IsNullOrEmpty())
            {
                return _riskAssessment;
            }

            if (!_riskAssessment.IsNullOrEmpty())
            {
                if (RiskAssessmentMethodExtensions.SelectableAfter.Contains(_riskAssessment.Method))
                {
                    return _riskAssessment;
                }

                var transformedGuide = new RiskAssessmentGuide();
                ((IRiskAssessment)transformedGuide).CopyPropertiesFrom(_riskAssessment);
                transformedGuide.Method = RiskAssessmentMethodExtensions.SelectableAfter.First();
                return transformedGuide;
            }
        }

        // Any type other than After, and an empty After assessment, also returns the wrapped
        // instance.
        return _riskAssessment;
    }

    /// <summary>
    /// Returns SelectableAfter whatever the controller's assessment type is.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<RiskAssessmentMethod> GetSelectableMethods() =>
        RiskAssessmentMethodExtensions.SelectableAfter;

    public void UpdateSource(IRiskAssessment riskAssessment)
    {
        // Copies into the held instance instead of replacing it, so Source keeps returning the
        // same object that was passed to the constructor.
        _riskAssessment.CopyPropertiesFrom(riskAssessment);
    }
}
