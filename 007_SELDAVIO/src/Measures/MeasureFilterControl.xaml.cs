/*
 * Edits a single measure filter in WPF. A toggle button switches the filter on or off, and
 * depending on the filter's kind the control also shows a text box, a condition combo box, or a
 * row of alert-flag toggle buttons. The constructor copies the incoming filter's values into the
 * widgets and wires their events. It sets the initialized flag last, so nothing fires during
 * setup. Toggle, combo and text changes and the AlertFlagMask setter all go through OnChanged,
 * which replaces the held filter with a fresh instance of the same kind, refreshes visibility and
 * raises FilterUpdated. Text edits are debounced first.
 */
using Seldavio.Document.Model;
using Seldavio.Measures.Editor;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using Seldavio.Toolbox;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Measures;


/// <summary>
/// Interaction logic for MeasureFilterControl.xaml
/// </summary>
public partial class MeasureFilterControl : UserControl, SeldavioDocument.IAlertFlagOwner
{
    /// <summary>
    /// The event carries only the sender, so listeners read the new filter through the As*
    /// properties.
    /// </summary>
    public delegate void FilterUpdatedHandler(object sender);
    public delegate void IsActiveChangedHandler(object sender, bool isActive);
    public event FilterUpdatedHandler? FilterUpdated;
    public event IsActiveChangedHandler? IsActiveChanged;

    /// <summary>
    /// After each keystroke the text handler waits this long, and a further keystroke inside the
    /// window supersedes the pending update.
    /// </summary>
    private const int DEBOUNCE_MILLISECONDS = 300;

    /// <summary>
    /// Bumped on every text change; a delayed update runs only if the id it captured still equals
    /// this value.
    /// </summary>
    private int lastTextUpdateId = 0;

    /// <summary>
    /// OnChanged replaces this object instead of mutating it, and every branch there recreates the
    /// same kind, so the kind passed to the constructor decides the control's layout for its whole
    /// life.
    /// </summary>
    private IMeasureFilter filter;

    /// <summary>
    /// Each cast yields null when the held filter is of another kind.
    /// </summary>
    public DateFilter? AsDateFilter => filter as DateFilter;
    public OnOffFilter? AsOnOffFilter => filter as OnOffFilter;
    public StringFilter? AsStringFilter => filter as StringFilter;
    public MeasureTypeFilter? AsMeasureTypeFilter => filter as MeasureTypeFilter;

    public AlertFlagFilter? AsAlertFlagFilter => filter as AlertFlagFilter;

    private StackPanel? alertFilterPanel;

    /// <summary>
    /// OnChanged casts the combo's SelectedValue back to the enum, so the combo must yield the Key
    /// of these pairs, not the symbol.
    /// </summary>
    private KeyValuePair<StringFilterType, string>[] stringFilterTypes = new KeyValuePair<StringFilterType, string>[]
    {
        new KeyValuePair<StringFilterType, string>(StringFilterType.Equals, "="),
        new KeyValuePair<StringFilterType, string>(StringFilterType.Contains, "~")
    };

    private KeyValuePair<DateFilterType, string>[] dateFilterTypes = new KeyValuePair<DateFilterType, string>[]
    {
        new KeyValuePair<DateFilterType, string>(DateFilterType.Equals, "="),
        new KeyValuePair<DateFilterType, string>(DateFilterType.LessThan, "<"),
        new KeyValuePair<DateFilterType, string>(DateFilterType.LessThanOrEqual, "≤"),
        new KeyValuePair<DateFilterType, string>(DateFilterType.GreaterThan, ">"),
        new KeyValuePair<DateFilterType, string>(DateFilterType.GreaterThanOrEqual, "≥")
    };

    /// <summary>
    /// Names stay untranslated here; they are translated when bound, in the constructor and again
    /// in UpdateLanguage.
    /// </summary>
    private KeyValuePair<SeldavioDocument.MeasureType, TString>[] measureTypes = new KeyValuePair<SeldavioDocument.MeasureType, TString>[]
    {
        new KeyValuePair<SeldavioDocument.MeasureType, TString>(SeldavioDocument.MeasureType.Comment, SeldavioDocument.MeasureExtensions.GetName(SeldavioDocument.MeasureType.Comment)),
        new KeyValuePair<SeldavioDocument.MeasureType, TString>(SeldavioDocument.MeasureType.ConstructionSafeguard, SeldavioDocument.MeasureExtensions.GetName(SeldavioDocument.MeasureType.ConstructionSafeguard)),
        new KeyValuePair<SeldavioDocument.MeasureType, TString>(SeldavioDocument.MeasureType.Documentation, SeldavioDocument.MeasureExtensions.GetName(SeldavioDocument.MeasureType.Documentation)),
        new KeyValuePair<SeldavioDocument.MeasureType, TString>(SeldavioDocument.MeasureType.Marking, SeldavioDocument.MeasureExtensions.GetName(SeldavioDocument.MeasureType.Marking)),
        new KeyValuePair<SeldavioDocument.MeasureType, TString>(SeldavioDocument.MeasureType.Other, SeldavioDocument.MeasureExtensions.GetName(SeldavioDocument.MeasureType.Other))
    };

    private bool displayFilterType = true;

    public MeasureFilterControl(string title, IMeasureFilter filter, FilterUpdatedHandler filterUpdated, IUITranslator translator, bool displayFilterType = true, bool isLeftMost = false)
    {
        this.filter = filter;
        this.isLeftMost = isLeftMost;
        this.displayFilterType = displayFilterType;
        this.translator = translator;
        // Fields are assigned before InitializeComponent, and the widget values set below may
        // raise TextChanged or SelectionChanged. Those handlers do nothing until
        // isFullyInitialized is set at the end, so the passed filter survives setup unchanged.
        InitializeComponent();
        btActive.Content = title;
        cmbConditionType.HorizontalContentAlignment = HorizontalAlignment.Center;
        if (filter is OnOffFilter)
        {
            btActive.IsChecked = (filter as OnOffFilter)!.IsActive;
        }
        else if (filter is DateFilter)
        {
            btActive.IsChecked = (filter as DateFilter)!.IsActive;
            tbText.Text = (filter as DateFilter)!.Condition;
            cmbConditionType.ItemsSource = dateFilterTypes;
            cmbConditionType.SelectedValue = (filter as DateFilter)!.Type;
        }
        else if (filter is StringFilter)
        {
            btActive.IsChecked = (filter as StringFilter)!.IsActive;
            tbText.Text = (filter as StringFilter)!.Condition;
            cmbConditionType.ItemsSource = stringFilterTypes;
            cmbConditionType.SelectedValue = (filter as StringFilter)!.Type;
        }
        else if (filter is MeasureTypeFilter)
        {
            // Pairs each measure type with its name translated by the current translator; the same
            // projection is rebuilt in UpdateLanguage.
            var allowedMeasures = measureTypes.Select(kv => new KeyValuePair<SeldavioDocument.MeasureType, string>(kv.Key, kv.Value.Translate(translator)));
            btActive.IsChecked = (filter as MeasureTypeFilter)!.IsActive;
            cmbConditionType.ItemsSource = allowedMeasures;
            cmbConditionType.SelectedValue = (filter as MeasureTypeFilter)!.Type;
            cmbConditionType.HorizontalContentAlignment = HorizontalAlignment.Left;
        }
        else if (filter is AlertFlagFilter)
        {
            // Seeds the working mask from the filter; the control passes itself to each button
            // controller as the flag owner.
            alertFlagEnum = AsAlertFlagFilter!.AlertFlag;
            btActive.IsChecked = AsAlertFlagFilter!.IsActive;
            alertFilterPanel = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(12, 0, 12, 0),
            };

            var size = 22;
            var foreground = new SolidColorBrush(Color.FromRgb(0x44, 0x44, 0x44));
            // Three buttons in fixed order; Gray gets a 20-pixel right margin and the others 5,
            // separating the group from what follows.
            foreach (AlertFlagEnum flag in new[] { AlertFlagEnum.Red, AlertFlagEnum.Orange, AlertFlagEnum.Gray })
            {
                var btn = alertFilterPanel.Add(new AlertFlagToggleButton(new AlertFlagToggleButtonController(this, flag, foreground))
                {
                    Margin = new Thickness(0, 8, flag == AlertFlagEnum.Gray ? 20 : 5, 0),
                }).SetExactSize(size, size);
            }
            // stackpanel comes from the XAML; the alert row is appended after the existing
            // children.
            stackpanel.Children.Add(alertFilterPanel);
        }

        // IsActiveChanged fires before OnChanged, so listeners learn the new state while the
        // filter still holds its old values. Focusing works because OnChanged has already run
        // UpdateUI, which shows tbText for active date or string filters.
        btActive.Checked += (s, e) => {
            IsActiveChanged?.Invoke(this, btActive.IsChecked.GetValueOrDefault());
            OnChanged();

            // focus the textbox automatically and select the contained text.
            if (tbText.Visibility == Visibility.Visible)
            {
                tbText.Focus();
                tbText.SelectAll();
            }
        };
        btActive.Unchecked += (s, e) => {
            IsActiveChanged?.Invoke(this, btActive.IsChecked.GetValueOrDefault());
            OnChanged();
        };
        cmbConditionType.SelectionChanged += OnConditionTypeSelectionChanged;
        // Sets the initial visibility directly, since OnChanged is still inert at this point.
        this.UpdateUI();
        // The caller's handler is attached after setup, so it is first called on a real change.
        this.FilterUpdated += filterUpdated;
        this.isFullyInitialized = true;
    }

    private void OnConditionTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        this.OnChanged();
    }

    public void SetFilterTitle(string title)
    {
        btActive.Content = title;
    }

    public void SetToNonActive()
    {
        // If the button was checked, Unchecked fires and rebuilds the filter and raises both
        // events; if it was already unchecked no event fires and only UpdateUI runs.
        btActive.IsChecked = new bool?(false);
        this.UpdateUI();
    }

    public void UpdateLanguage()
    {
        if (filter is MeasureTypeFilter)
        {
            var allowedMeasures = measureTypes.Select(kv => new KeyValuePair<SeldavioDocument.MeasureType, string>(kv.Key, kv.Value.Translate(translator)));
            // Detached while rebinding, so swapping the translated items and reselecting the same
            // type neither rebuilds the filter nor raises FilterUpdated.
            cmbConditionType.SelectionChanged -= OnConditionTypeSelectionChanged;
            cmbConditionType.ItemsSource = allowedMeasures;
            cmbConditionType.SelectedValue = (filter as MeasureTypeFilter)!.Type;
            cmbConditionType.SelectionChanged += OnConditionTypeSelectionChanged;
        }
    }

    private bool isFullyInitialized;
    private bool isLeftMost;
    private IUITranslator translator;

    private void UpdateUI()
    {
        bool isActive = btActive.IsChecked.GetValueOrDefault();
        // Despite its name, this flag covers the combo as well. For an active StringFilter the
        // margin becomes 16,0,16,0 (1 on the left when leftmost), and text box and combo show.
        // When inactive the margin is 1,0,1,0 and both hide.
        bool textboxVisible = isActive && (filter is DateFilter || filter is StringFilter || filter is MeasureTypeFilter);
        border.Margin = isActive && textboxVisible ? new Thickness(isLeftMost ? 1 : 16, 0, 16, 0) : new Thickness(1, 0, 1, 0);
        tbText.SetVisibility(isActive && (filter is DateFilter || filter is StringFilter));
        // With displayFilterType false the combo stays hidden even when active, though its
        // selected value is still read by OnChanged.
        cmbConditionType.SetVisibility(textboxVisible && displayFilterType);
        if (alertFilterPanel != null)
        {
            alertFilterPanel.SetVisibility(isActive && filter is AlertFlagFilter);
        }
    }

    /// <summary>
    /// Typing "ab" quickly sets the id to 1 and then 2. After the first delay 1 no longer equals 2
    /// and that update is dropped, so OnChanged runs once, 300 ms after the last keystroke.
    /// </summary>
    private async void tbText_TextChanged(object sender, TextChangedEventArgs e)
    {
        // reset last text update id, indicating that a new text update should be attempted on next delay end
        if (isFullyInitialized)
        {
            this.lastTextUpdateId++;
            var currentTextUpdateId = lastTextUpdateId;

            // wait for a fixed time before updating
            await Task.Delay(TimeSpan.FromMilliseconds(DEBOUNCE_MILLISECONDS));

            // only if the control was not unloaded in the meantime and there's no other changes that have been made, call the update
            if (this.IsLoaded && currentTextUpdateId == lastTextUpdateId)
            {
                OnTextChanged();
            }
        }
    }

    private void OnTextChanged()
    {
        this.OnChanged();
    }

    private void OnChanged()
    {
        if (isFullyInitialized)
        {
            // Each branch reads the current widget values. The combo casts unbox SelectedValue and
            // need a selected item of the matching enum type.
            if (filter is OnOffFilter)
            {
                filter = new OnOffFilter(btActive.IsChecked.GetValueOrDefault());
            }
            else if (filter is DateFilter)
            {
                filter = new DateFilter((DateFilterType)cmbConditionType.SelectedValue, tbText.Text, btActive.IsChecked.GetValueOrDefault());
            }
            else if (filter is StringFilter)
            {
                filter = new StringFilter((StringFilterType)cmbConditionType.SelectedValue, tbText.Text, btActive.IsChecked.GetValueOrDefault());
            }
            else if (filter is MeasureTypeFilter)
            {
                filter = new MeasureTypeFilter((SeldavioDocument.MeasureType)cmbConditionType.SelectedValue, btActive.IsChecked.GetValueOrDefault());
            }
            else if (filter is AlertFlagFilter)
            {
                // Uses the working mask field rather than the old filter, which is how
                // AlertFlagMask changes reach the new filter.
                filter = new AlertFlagFilter(alertFlagEnum, btActive.IsChecked.GetValueOrDefault());
            }

            this.UpdateUI();
            this.FilterUpdated?.Invoke(this);
        }
    }

    /// <summary>
    /// Working copy of the alert mask. The constructor and the AlertFlagMask setter write it, and
    /// OnChanged copies it into each rebuilt filter.
    /// </summary>
    private SeldavioDocument.AlertFlagEnum alertFlagEnum;

    /// <summary>
    /// Valid only for alert-flag filters. The getter reads the held filter, so it shows a value
    /// written by the setter once OnChanged has rebuilt the filter, which happens only after
    /// construction.
    /// </summary>
    public SeldavioDocument.AlertFlagEnum AlertFlagMask
    {
        get => AsAlertFlagFilter!.AlertFlag;
        set { alertFlagEnum = value; OnChanged(); }
    }

    /// <summary>
    /// Explicit implementation for the reader interface that returns the same value as the public
    /// getter.
    /// </summary>
    SeldavioDocument.AlertFlagEnum SeldavioDocument.IAlertFlagReader.AlertFlagMask => AsAlertFlagFilter!.AlertFlag;
}
