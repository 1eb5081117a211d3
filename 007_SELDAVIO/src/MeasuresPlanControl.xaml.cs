/*
 * Hosts a measure-plan item editor and connects it to a filter panel, a sort-order control and an
 * Excel export button. SetRiskSources builds a controller record from the editor content, the item
 * collection and the panel's current filter, then asks a service-located factory for the editor
 * and shows its element. The filter, sort, language and export paths all act on that editor and on
 * the stored editor content, so SetRiskSources must run before they are used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization.Text;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Exports;
using Seldavio.UI.Wpf.Exports.Excel;
using Seldavio.UI.Wpf.Globalization;
using Seldavio;
using Seldavio.Measures.Editor;
using Seldavio.Data;
using Seldavio.Data.Contract;
using Seldavio.Services.Meta;

namespace Seldavio
{
	/// <summary>
	/// Control for editing a list of measures
	/// </summary>
	public partial class MeasuresPlanControl : UserControl, ITranslatableContent
	{
		public IRiskItemsSchema schema;

		private IMeasurePlanItemEditor editor;

		private IEditorContent editorContent;

		/// <summary>
		/// Adapts the editor content and the plan options to the controller interface the factory
		/// needs; the explicit members forward the data manager, handle and risk-item navigation to
		/// EditorContent.
		/// </summary>
		private sealed record ItemEditorController
		(
			IEditorContent EditorContent,
			IObservableCollection<IMeasurePlanItem> Items,
			IMeasuresFilterService Filter,
			bool AllowLazyPopulation,
			bool ShowImages
		): IMeasurePlanItemEditorController
		{
			IEditorContent IMeasurePlanItemEditorController.EditorContent => EditorContent;

			IImmutableDataManager IMeasurePlanItemEditorController.ImmutableDataManager => EditorContent.ImmutableDataManager;

			DocumentHandle IMeasurePlanItemEditorController.DocumentHandle => EditorContent.Handle;

			IDeferred<OperationResult> IMeasurePlanItemEditorController.NavigateToRiskItem(SchemaRiskItemId schemaRiskItemId)
			{
				return EditorContent.NavigateToRiskItem(schemaRiskItemId);
			}
		}

		public MeasuresPlanControl()
		{
			InitializeComponent();
			var translator = SeldavioServices.Get<IUITranslator>();
			filterPanel.FilterUpdated += (sender, filterConfig) => OnFilterUpdated();	    
		    sortOrderControl.SortOrderChanged += SortOrderControl_SortOrderChanged;
		    
		}

		void SortOrderControl_SortOrderChanged(object sender, MeasureSortOrder order, bool ascending, SortingDateFormat dateFormat)
		{
		    editor.UpdateSortOrder(order, ascending, dateFormat);
		}

		private void OnFilterUpdated()
		{
		    // The panel's current filter is pushed to the editor on every change; the editor keeps
		    // whatever it was last given.
		    editor.UpdateFilter(filterPanel.Filter);
		}

		public void SetRiskSources(
			IObservableCollection<IMeasurePlanItem> riskSources,
			IEditorContent editorContent)
		{
			this.editorContent = editorContent;
			// The filter passed here is only the starting state; later changes reach the editor
			// through UpdateFilter.
			var controller = new ItemEditorController(editorContent, riskSources, filterPanel.Filter, AllowLazyPopulation: true, ShowImages: true);
			editor = SeldavioServices.Get<IMeasurePlanItemEditorFactory>().Create(controller);

			// Calling this again creates a new editor and replaces the previously shown element.
			scrollViewer.Content = editor.Element;
		}

		private void btExport_Click(object sender, RoutedEventArgs e)
		{
			// Samma export som Arkiv > Exportera erbjuder: åtgärdsplanen (den enda Excel-exporten) för det öppna dokumentet
			DataBindingUtil.TriggerDataBindingUpdate(this);
			// Binding updates are flushed first so pending edits reach the document before export;
			// First throws if no ExcelExportBase export is offered.
			SeldavioServices.Get<IExportManager>().GetAvailableExports(editorContent).First(x => x is ExcelExportBase).Export();
		}


		public void UpdateMeasures()
		{
			// Re-applies the current filter; does nothing until SetRiskSources has created an
			// editor.
			editor?.UpdateFilter(filterPanel.Filter);
		}

		public void UpdateLanguage()
		{
			filterPanel.UpdateLanguage();
			editor?.UpdateLanguage();
			sortOrderControl?.UpdateLanguage();
			tbExport.Text = SeldavioServices.Get<IUITranslator>().Translate(AppLang.Export_to_Excel);
		}
	}
}
