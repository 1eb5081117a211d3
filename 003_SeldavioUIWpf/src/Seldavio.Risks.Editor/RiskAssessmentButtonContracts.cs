/*
 * Contracts for a risk assessment button. A controller supplies the assessment to show, its
 * defaults, the methods that may be picked and whether the button is interactive, and it takes
 * edits back through UpdateSource. A singleton factory builds a translatable button from a
 * controller and exposes its WPF element for layout.
 */
using System.Collections.Generic;
using System.Windows;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Globalization;

namespace Seldavio.Risks.Editor;

/// <summary>Risk estimation before or after the measures.</summary>
public enum AssessmentTypeEnum
{
    Before,
    After,
    /// <summary>
    /// A third kind of assessment, besides the ones before and after the measures.
    /// </summary>
    RiskMatrixNormal
}

/// <summary>The risk assessment a risk assessment button shows and edits.</summary>
public interface IRiskAssessmentButtonController
{
    IRiskAssessment Source { get; }
    bool IsInteractive { get; }
    AssessmentTypeEnum AssessmentType { get; }
    IRiskAssessment GetDefaults();
    IReadOnlyList<RiskAssessmentMethod> GetSelectableMethods();
    void UpdateSource(IRiskAssessment riskAssessment);
}

public interface IRiskAssessmentButton : ITranslatableContent
{
    /// <summary>
    /// The WPF element to place in a layout.
    /// </summary>
    FrameworkElement Element { get; }
}

[SingletonService]
public interface IRiskAssessmentButtonFactory
{
    IRiskAssessmentButton Create(IRiskAssessmentButtonController controller);
}
