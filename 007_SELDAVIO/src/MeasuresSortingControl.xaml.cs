/*
 * Lets the user pick a sort field, a direction and a date-string format from three combo boxes,
 * and reports each choice through the SortOrderChanged event. A selection change turns the combo
 * indexes into enum values through fixed arrays, shows the direction combo and the date-format
 * controls only when they apply, and then raises the event. UpdateLanguage fills each combo item's
 * text by position, so the item order in the combos, the labels set there and the enum arrays must
 * stay aligned.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.Globalization.Tools;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services.Meta;

namespace Seldavio
{
    /// <summary>
    /// Interaction logic for MeasuresSortingControl.xaml
    /// </summary>
    public partial class MeasuresSortingControl : UserControl
    {
        /// <summary>
        /// Carries the chosen field, whether the direction combo is on its first (ascending) item,
        /// and the date format, which is sent even when it does not apply.
        /// </summary>
        public delegate void SortOrderChangedHandler(object sender, MeasureSortOrder order, bool ascending, SortingDateFormat dateFormat);
        public event SortOrderChangedHandler SortOrderChanged;

        public MeasuresSortingControl()
        {
            InitializeComponent();
            // hide asc-desc control initially, as we have no sort order yet
            cmbAscendingDescending.Visibility = Visibility.Collapsed;
            // These start hidden to match the initial no-sorting state.
            cmbDateFomat.Visibility = Visibility.Collapsed;
            lbDateFormat.Visibility = Visibility.Collapsed;
            // In the designer the services that UpdateLanguage resolves are not looked up.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                UpdateLanguage();
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes that arrive before the control has loaded are ignored and raise no
            // event.
            if (IsLoaded)
            {
                // Position N here must match item N of cmbOrder; for example, index 3 gives
                // ImplementedDate, and UpdateLanguage labels item 3 with the DecidedDate property
                // name.
                var sortOrderValues = new[] {
                    MeasureSortOrder.None,
                    MeasureSortOrder.RiskBefore,
                    MeasureSortOrder.RiskAfter,
                    MeasureSortOrder.ImplementedDate,
                    MeasureSortOrder.VerifiedDate,
                    MeasureSortOrder.ResponsibleForImplementation,
                    MeasureSortOrder.ResponsibleForVerifiation,
                };

                var sortingDateFormatValues = new[] {
                    SortingDateFormat.YearMonthDay,
                    SortingDateFormat.DayMonthYear,
                    SortingDateFormat.MonthDayYear,
                };

                // Every combo is expected to have a selection, since an index of -1 would fall
                // outside these arrays.
                var order = sortOrderValues[cmbOrder.SelectedIndex];
                var ascending = cmbAscendingDescending.SelectedIndex == 0;
                // Only the two date-based sorts need a date format, because those values are
                // sorted as date strings.
                var showDateFormat = order == MeasureSortOrder.ImplementedDate || order == MeasureSortOrder.VerifiedDate;
                var dateFormat = sortingDateFormatValues[cmbDateFomat.SelectedIndex];

                // some enhancements to show/hide extra controls
                cmbAscendingDescending.Visibility = order == MeasureSortOrder.None ? Visibility.Collapsed : Visibility.Visible;
                // With order None, both the direction combo and the date-format controls end up
                // collapsed.
                cmbDateFomat.Visibility = showDateFormat ? Visibility.Visible : Visibility.Collapsed;
                lbDateFormat.Visibility = cmbDateFomat.Visibility;

                // With no subscribers the event is skipped; visibility has already been updated.
                if (SortOrderChanged != null)
                    SortOrderChanged(this, order, ascending, dateFormat);                
            }
        }

        public void UpdateLanguage()
        {
            var translator = SeldavioServices.Get<IUITranslator>();
            // Sort-field labels come from property metadata, so they follow the model's display
            // names rather than fixed strings.
            var metaResolver = SeldavioServices.Get<IPropertyMetadataResolverManager>();

            // sort by label
            lbSortByCaption.Content = translator.Translate("Sortera efter¤sort by");
            
            // date format label, and run at end of text
            runDateFormat.Text = translator.Translate("datumformat¤what order of year-month-day to use when sorting date strings");

            ((ComboBoxItem)cmbOrder.Items[0]).Content = "— " + translator.Translate("Inget¤what field to sort by") + " —";
            ((ComboBoxItem)cmbOrder.Items[1]).Content = metaResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.BeforeAssessment)).Translate(translator);
            ((ComboBoxItem)cmbOrder.Items[2]).Content = metaResolver.GetNameOrDefault<IRiskSource>(nameof(IRiskSource.AfterAssessment)).Translate(translator);
            ((ComboBoxItem)cmbOrder.Items[3]).Content = metaResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.DecidedDate)).Translate(translator);
            ((ComboBoxItem)cmbOrder.Items[4]).Content = metaResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.InspectionDate)).Translate(translator);
            ((ComboBoxItem)cmbOrder.Items[5]).Content = metaResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.Responsible)).Translate(translator);
            ((ComboBoxItem)cmbOrder.Items[6]).Content = metaResolver.GetNameOrDefault<IMeasure>(nameof(IMeasure.Signature)).Translate(translator);

            ((ComboBoxItem)cmbAscendingDescending.Items[0]).Content = translator.Translate("Stigande¤");
            ((ComboBoxItem)cmbAscendingDescending.Items[1]).Content = translator.Translate("Fallande¤");
            
            ((ComboBoxItem)cmbDateFomat.Items[0]).Content = translator.Translate("år-månad-dag¤");
            ((ComboBoxItem)cmbDateFomat.Items[1]).Content = translator.Translate("dag-månad-år¤");
            ((ComboBoxItem)cmbDateFomat.Items[2]).Content = translator.Translate("månad-dag-år¤"); 
        }
    }
}
