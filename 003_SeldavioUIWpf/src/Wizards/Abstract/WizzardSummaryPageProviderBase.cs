/*
 * Base for wizard page providers that contribute a read-only summary page. When IsVisible accepts
 * the data, TryGetPage asks the subclass for title, description, summary text, icon and next step
 * and wraps them in a SummaryPage; otherwise it yields no page. The page offers no options, custom
 * layout, notes or risk, and never resets wizard data. Finish succeeds without changes unless
 * overridden.
 */
using System.Collections.Generic;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Wizard;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Imaging;

namespace Seldavio.UI.Wpf.Wizards.Abstract;

public abstract class WizzardSummaryPageProviderBase<TData> : IWizardPageProvider<TData>
	where TData : IWizardData
{
	public abstract bool IsVisible(TData data);
	protected abstract void GetSummary(TData data, out TString title, out TString description, out TString summary, out IIcon icon, out NextWizardStep nextStep);

	private readonly int ordinal;
	protected WizzardSummaryPageProviderBase(int ordinal)
	{
		this.ordinal = ordinal;
	}

	int IWizardPageProvider.Ordinal => ordinal;

	public virtual OperationResult Finish(TData data, ISeldavioDocument target)
	{
		return OperationResult.Success;
	}

	bool IWizardPageProvider<TData>.ShouldResetWizardData => false;

	bool IWizardPageProvider<TData>.TryGetPage(TData data, out IWizardProviderPage page)
	{
		if (IsVisible(data))
		{
			// GetSummary runs on each call, so the page reflects the data as it is at that moment.
			this.GetSummary(data, out var title, out var description, out var summary, out var icon, out var nextStep);
			page = new SummaryPage(icon, title, description, summary, nextStep, data);
			return true;
		}
		else
		{
			// Callers must check the false return, because the page is null here.
			page = null!;
			return false;
		}
	}

	/// <summary>
	/// Serves as its own page, content and state, and reports page type Summary.
	/// </summary>
	private sealed class SummaryPage : WizardProviderPageBase, IWizardPage, IWizardPageContent, IWizardPageState
	{
		private readonly IIcon icon;
		private readonly TString title;
		private readonly TString description;
		private readonly TString summary;
		private readonly NextWizardStep nextStep;
		/// <summary>
		/// Keeps the wizard data the page was created from, which is returned as WizardData.
		/// </summary>
		private readonly IWizardData data;
		public SummaryPage(IIcon icon, TString title, TString description, TString summary, NextWizardStep nextStep, IWizardData data)
		{
			this.icon = icon;
			this.title = title;
			this.description = description;
			this.summary = summary;
			this.nextStep = nextStep;
			this.data = data;
		}
		public override IWizardPage Page => this;
		public override NextWizardStep NextStepType => nextStep;

		public System.Reflection.PropertyInfo? MappedProperty => null;
		public bool ResetWizardData => false;

		IWizardPageContent IWizardPage.Content => this;
		IWizardPageState IWizardPage.State => this;
		IWizardData IWizardPageState.WizardData => data;

		System.Windows.FrameworkElement? IWizardPageContent.CustomLayout => null;
		IIcon IWizardPageContent.Icon => icon;
		TString IWizardPageContent.Title => title;
		TString IWizardPageContent.Description => description;
		bool IWizardPageContent.IncludeNotes => false;
		bool IWizardPageContent.IncludeRisk => false;
		WizardPageTypeEnum IWizardPageContent.PageType => WizardPageTypeEnum.Summary;

		IReadOnlyList<WizardOption> IWizardPageContent.AvailableOptions => Toolbox.Collections.EmptyList<WizardOption>.Value;
		IReadOnlyList<string> IWizardPageState.SelectedOptions => Toolbox.Collections.EmptyList<string>.Value;
		TString IWizardPageContent.SummaryText => summary;
		/// <summary>
		/// Options cannot be chosen on a summary page, so the input is discarded and
		/// SelectedOptions stays empty.
		/// </summary>
		void IWizardPageState.SetOptions(IReadOnlyList<string> options) { }
	}
}
