/*
 * Most controller interfaces hand their editor the DocumentHandle together with the immutable data
 * manager or editor content it needs. Each Create method takes one controller, and every editor
 * exposes a WPF FrameworkElement to place in the view. Operations that finish later return
 * IDeferred, whose result arrives through AddCallback and whose failure arrives through
 * AddErrback. The table of contents is a tree of items with link targets. The context menu
 * interfaces tie menu entries to an editor controller.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Seldavio.Data.Contract;
using Seldavio.Document.Model;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Measures.Editor;
using Seldavio.Risks.Editor;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Services.Searching;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;

namespace Seldavio
{
	// Redigerarna för riskkällor, åtgärder, riskpunkter och åtgärdsplanen: kontrollern är det redigeraren läser, fabriken skapar redigeraren.

	public interface IRiskItemCollectionEditorController : INotifyPropertyChanged
	{
		/// <summary>
		/// Title and SubTitle are TStrings, so the editor translates them when they are shown.
		/// </summary>
		bool AllowLazyPopulation { get; }
		TString Title { get; }
		TString SubTitle { get; }
		IReadOnlyList<IRiskItemCollectionEditorInfoPair> CollectionInfo { get; }
		IReadOnlyList<IRiskItemCollectionEditorBlockController> Blocks { get; }
		DocumentHandle DocumentHandle { get; }
		ISearch SearchSource { get; }
	}

	/// <summary>
	/// Name/value rows; each pair raises PropertyChanged itself, so a value can change without the
	/// list being replaced.
	/// </summary>
	public interface IRiskItemCollectionEditorInfoPair : INotifyPropertyChanged
	{
		TString Name { get; }
		TString Value { get; }
	}

	/// <summary>
	/// Applicable and IsRootLevel are settable, so the editor can write them back to the
	/// controller.
	/// </summary>
	public interface IRiskItemCollectionEditorBlockController : IExpandable
	{
		IReadOnlyList<RiskItemCollectionEditorBlockDefinition> SubBlocks { get; }
		ApplicationLink? TargetLink { get; }
		bool ShowHeader { get; }
		bool AllowLazyPopulation { get; }
		bool IsRootLevel { get; set; }
		TString Name { get; }
		bool AllowSetNotApplicable { get; }
		bool CannotBeApplicable { get; }
		bool Applicable { get; set; }
		SchemaHeaderId HeaderId { get; }
		DocumentHandle DocumentHandle { get; }
	}

	public interface IRiskItemEditorController : IExpandable
	{
		bool AllowLazyPopulation { get; }
		IImmutableDataManager ImmutableDataManager { get; }
		IEditorContent EditorContent { get; }
		TString Name { get; }
		bool ShowImages { get; }
		IRiskItem RiskItem { get; }
		System.Collections.ObjectModel.ObservableCollection<UserDataLink> Links { get; }
		DocumentHandle DocumentHandle { get; }
		RiskViewMeasureTypeEnum RiskViewMeasureType { get; }
		/// <summary>
		/// Both return at once; the outcome arrives later through AddCallback on the returned
		/// IDeferred, and failures arrive through AddErrback.
		/// </summary>
		IDeferred<ZenonEmpty> ViewDirective();
		IDeferred<ZenonEmpty> ViewDescription();
	}

	public interface IRiskSourceEditorController
	{
		IRiskSource RiskSource { get; }
		IObservableCollection<IRiskSource> ParentCollection { get; }
		IImmutableDataManager ImmutableDataManager { get; }
		bool AllowLazyPopulation { get; }
		DocumentHandle DocumentHandle { get; }
		RiskViewMeasureTypeEnum RiskViewMeasureType { get; }
		IEditorContent EditorContent { get; }
	}

	public interface IRiskMeasureEditorController
	{
		MeasureViewType ViewType { get; }
		IObservableCollection<IMeasure> Measures { get; }
		DocumentHandle DocumentHandle { get; }
		IImmutableDataManager ImmutableDataManager { get; }
		RiskViewMeasureTypeEnum RiskViewMeasureType { get; }
		IEditorContent EditorContent { get; }
	}

	public interface IMeasureBlockEditorController
	{
		DocumentHandle DocumentHandle { get; }
		IMeasure Measure { get; }
		IImmutableDataManager ImmutableDataManager { get; }
		IEditorContent EditorContent { get; }
	}

	public interface IMeasurePlanItemEditorController
	{
		IObservableCollection<IMeasurePlanItem> Items { get; }
		IMeasuresFilterService Filter { get; }
		IEditorContent EditorContent { get; }
		IImmutableDataManager ImmutableDataManager { get; }
		DocumentHandle DocumentHandle { get; }
		/// <summary>
		/// Navigation finishes later, and its OperationResult comes through the deferred callback.
		/// </summary>
		IDeferred<OperationResult> NavigateToRiskItem(SchemaRiskItemId schemaRiskItemId);
	}

	public interface IMeasurePlanMeasureEditorController
	{
		IMeasurePlanItem Item { get; }
		IMeasuresFilterService Filter { get; }
		IImmutableDataManager ImmutableDataManager { get; }
		DocumentHandle DocumentHandle { get; }
		IEditorContent EditorContent { get; }
	}

	/// <summary>
	/// Unlike the other controllers, this one has no DocumentHandle and no editor content.
	/// </summary>
	public interface IRiskAssessmentEditorController
	{
		IRiskAssessment RiskAssessment { get; }
		IReadOnlyList<RiskAssessmentMethod> SelectableMethods { get; }
		AssessmentTypeEnum AssessmentType { get; }
	}

	/// <summary>
	/// One of two editors here that implement IDisposable; the other is the block editor.
	/// </summary>
	public interface IRiskItemCollectionEditor : System.IDisposable
	{
		bool IsReadOnly { get; set; }
		FrameworkElement Element { get; }
		ITableOfContents TableOfContents { get; }
	}

	/// <summary>
	/// Also an ITranslatableContent, so a block can be handled wherever translatable content is.
	/// </summary>
	public interface IRiskItemCollectionEditorBlock : System.IDisposable, ITranslatableContent
	{
		bool IsReadOnly { get; set; }
		FrameworkElement Element { get; }
	}

	public interface IRiskItemEditor
	{
		bool IsReadOnly { get; set; }
		FrameworkElement Element { get; }
	}

	public interface IRiskMeasureEditor
	{
		FrameworkElement Element { get; }
	}

	public interface IMeasureEditor
	{
		FrameworkElement Element { get; }
		Seldavio.UI.Wpf.Imaging.ImageBar.IImageBar ImageBar { get; }
	}

	/// <summary>
	/// Changes of filter, sort order and language are pushed to the editor through these methods.
	/// </summary>
	public interface IMeasurePlanItemEditor
	{
		FrameworkElement Element { get; }
		void UpdateFilter(IMeasuresFilterService filter);
		void UpdateSortOrder(MeasureSortOrder sortOrder, bool sortAscending, SortingDateFormat sortDateFormat);
		void UpdateLanguage();
	}

	public interface IMeasurePlanMeasureEditor
	{
		FrameworkElement Element { get; }
		void UpdateFilter(IMeasuresFilterService filter);
		void UpdateContent();
		void UpdateLanguage();
	}

	public interface IRiskItemCollectionEditorFactory
	{
		IRiskItemCollectionEditor Create(IRiskItemCollectionEditorController controller);
	}

	public interface IRiskItemCollectionEditorBlockFactory
	{
		IRiskItemCollectionEditorBlock Create(IRiskItemCollectionEditorBlockController controller);
	}

	public interface IRiskItemEditorFactory
	{
		IRiskItemEditor Create(IRiskItemEditorController controller);
	}

	public interface IRiskMeasureEditorFactory
	{
		IRiskMeasureEditor Create(IRiskMeasureEditorController controller);
	}

	public interface IMeasurePlanItemEditorFactory
	{
		IMeasurePlanItemEditor Create(IMeasurePlanItemEditorController controller);
	}

	/// <summary>
	/// Create builds the editor for one measure plan item, while CreateBlock builds one for a
	/// single measure, exposing its own image bar.
	/// </summary>
	public interface IMeasurePlanMeasureEditorFactory
	{
		IMeasurePlanMeasureEditor Create(IMeasurePlanMeasureEditorController controller);
		IMeasureEditor CreateBlock(IMeasureBlockEditorController controller);
	}

	public interface IRiskAssessmentEditorService
	{
		/// <summary>
		/// Returns at once; the edited assessment arrives later, wrapped in an ITryResult, through
		/// the deferred callback.
		/// </summary>
		IDeferred<ITryResult<IRiskAssessment>> EditAssessment(IRiskAssessmentEditorController controller);
	}

	/// <summary>
	/// Here SearchSource may be null, while the collection editor controller declares its
	/// SearchSource as non-nullable.
	/// </summary>
	public interface ITableOfContents : INotifyPropertyChanged
	{
		IReadOnlyList<ITableOfContentsItem> Items { get; }
		ExpandStateEnum ExpandState { get; set; }
		ISearch? SearchSource { get; }
	}

	/// <summary>
	/// A tree in which each item lists Children of the same type; Selected is the only settable
	/// member.
	/// </summary>
	public interface ITableOfContentsItem : INotifyPropertyChanged
	{
		TString Text { get; }
		bool Selected { get; set; }
		bool Enabled { get; }
		IReadOnlyList<ITableOfContentsItem> Children { get; }
		IAlertFlagReader? AlertFlags { get; }
		ApplicationLink Target { get; }
		TString GetTooltip();
	}

	public interface ITableOfContentsControl
	{
		FrameworkElement Element { get; }
	}

	/// <summary>
	/// Turns an ITableOfContents into a control with a WPF element.
	/// </summary>
	public interface ITableOfContentsFacatory
	{
		ITableOfContentsControl Create(ITableOfContents tableOfContents);
	}

	/// <summary>
	/// Each entry carries a header string and the action value for the risk item.
	/// </summary>
	public interface IRiskItemContextMenu : IWpfContextMenuItem
	{
		string Header { get; }
		RiskItemContextMenuAction Action { get; }
	}

	/// <summary>
	/// Each measure menu entry keeps the controller of the editor it belongs to and the MeasureType
	/// it concerns.
	/// </summary>
	public interface IRiskMeasureContextMenu : IWpfContextMenuItem
	{
		IRiskMeasureEditorController EditorController { get; }
		MeasureType Type { get; }
	}

	public interface IRiskMeasureMenuContext
	{
		IMeasure Measure { get; }
		IObservableCollection<IMeasure> ParentCollection { get; }
	}

	/// <summary>
	/// Gives the context menu source for one risk item editor controller; the measure service below
	/// does the same for measure editors.
	/// </summary>
	public interface IRiskItemContextItemService : IWpfContextMenuService<IRiskItemContextMenu>
	{
		IWpfContextMenuSource<IRiskItemContextMenu> GetContextMenuSource(IRiskItemEditorController controller);
	}

	public interface IRiskMeasureContextItemService : IWpfContextMenuService<IRiskMeasureContextMenu>
	{
		IWpfContextMenuSource<IRiskMeasureContextMenu> GetContextMenuSource(IRiskMeasureEditorController controller);
	}

	/// <summary>
	/// Has no members, so implementing it only marks a type.
	/// </summary>
	public interface IDirectiveTypeForTabFormatting
	{
	}
}
