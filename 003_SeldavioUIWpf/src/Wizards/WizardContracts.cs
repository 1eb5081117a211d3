/*
 * Contracts for document wizards. Page providers, each with its own Ordinal, offer pages for a
 * wizard's data, and the wizard moves forward and back through those pages while each page's state
 * keeps the selected options. Finishing turns the collected answers into editor content for a
 * document. A UI factory makes the wizard's control or start-page content and reports how the
 * wizard ended through a callback, and a printout prints what the wizard documented.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Seldavio.Document.Model;
using Seldavio.Document.Model.Wizard;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.StartPage;

namespace Seldavio.UI.Wpf.Wizards
{
    /// <summary>What the wizard's main button does on a page.</summary>
    public enum NextWizardStep
    {
        Next,
        Finish,
        Close
    }

    public enum WizardPageTypeEnum
    {
        SingleOption,
        MultipleOptions,
        Summary,
        Custom
    }

    public sealed record WizardOption(string Key, WizardOptionDetails Details);

    /// <summary>The answers given in a wizard, and the document they lead to.</summary>
    public interface IWizardData
    {
        IWizardDocumentation Documentation { get; }

        /// <summary>
        /// Failure to build the document is reported through the OperationResult.
        /// </summary>
        OperationResult<SeldavioDocument.IEditorContent> GetDocument(IAnswerCollection answers);

        void Reset();
    }

    public interface IWizardPageContent
    {
        TString Title { get; }
        TString Description { get; }
        IIcon Icon { get; }
        WizardPageTypeEnum PageType { get; }
        IReadOnlyList<WizardOption> AvailableOptions { get; }
        bool IncludeNotes { get; }
        bool IncludeRisk { get; }
        TString SummaryText { get; }
        FrameworkElement? CustomLayout { get; }
        bool ResetWizardData { get; }
    }

    public interface IWizardPageState
    {
        IReadOnlyList<string> SelectedOptions { get; }
        IWizardData? WizardData { get; }
        /// <summary>
        /// A reflection PropertyInfo that ties the page to one property, the same kind of mapping
        /// IPageNote carries.
        /// </summary>
        PropertyInfo? MappedProperty { get; }
        void SetOptions(IReadOnlyList<string> options);
    }

    public interface IWizardPage
    {
        IWizardPageContent Content { get; }
        IWizardPageState State { get; }
    }

    /// <summary>A page as its provider hands it to the wizard.</summary>
    public interface IWizardProviderPage
    {
        IWizardPage Page { get; }
        NextWizardStep NextStepType { get; }
        OperationResult Next();
    }

    public interface IWizardPageProvider
    {
        /// <summary>The place of the page in the wizard; unique among the providers of one wizard.</summary>
        int Ordinal { get; }
    }

    public interface IWizardPageProvider<TData> : IWizardPageProvider
        where TData : IWizardData
    {
        bool ShouldResetWizardData { get; }
        /// <summary>
        /// Try pattern: returns false when the provider has no page for this data, which is why the
        /// out page is nullable.
        /// </summary>
        bool TryGetPage(TData data, out IWizardProviderPage? page);
        OperationResult Finish(TData data, SeldavioDocument.ISeldavioDocument target);
    }

    public interface IWizard
    {
        bool AllowPrevious { get; }
        NextWizardStep NextStepType { get; }
        OperationResult Cancel();
        OperationResult<SeldavioDocument.IEditorContent> Finish(IAnswerCollection answers);
        IWizardPage GetCurrentPage();
        double GetProgressPercent();
        OperationResult<IWizardPage> Next();
        OperationResult<IWizardPage> Previous();
        OperationResult<IWizardPage> PeekPrevious();
    }

    [SingletonService]
    public interface IWizardManager
    {
        /// <summary>
        /// T has the same IWizardData constraint as the TData of IWizardPageProvider&lt;TData&gt;.
        /// </summary>
        IWizard GetWizard<T>(T data) where T : IWizardData;
    }

    [SingletonService]
    public interface IWizardUIFactory
    {
        /// <summary>
        /// The exit callback receives a try result, so an exit can report that no document was
        /// made.
        /// </summary>
        System.Windows.Controls.Control GetWizardControl(IWizard wizard, Action<ITryResult<SeldavioDocument.IEditorContent>> exitCallback);
        IStartPageStackableContent GetStartPageContent(IWizard wizard);
    }
}

namespace Seldavio.UI.Wpf
{
    using Seldavio.UI.Wpf.Wizards;

    /// <summary>A printout of what was documented in a wizard.</summary>
    public interface IWizardPrintout
    {
        IDeferred<ZenonEmpty> Print(IWizardData wizardData);
    }

    public interface IWizardPrintoutProvider
    {
        IWizardPrintout GetPrintout();
    }
}
