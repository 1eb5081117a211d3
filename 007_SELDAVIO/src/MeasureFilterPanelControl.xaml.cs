/*
 * Builds a panel of measure filter controls, each seeded from the filter service's current
 * setting. Whenever any control reports a change, the panel writes every control's value back into
 * that service. The constructor resolves the services, creates the controls with OnUpdated as
 * their shared callback, stacks them in the panel, and then sets their titles through
 * UpdateLanguage. OnUpdated copies all seventeen values in one pass and raises FilterUpdated with
 * the service object, so listeners read the whole filter rather than only the changed field. Four
 * on/off filters are paired so that turning one on turns its opposite off.
 */
using Seldavio.Measures;
using Seldavio.Measures.Editor;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Resources;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seldavio
{
    /// <summary>
    /// Interaction logic for MeasureFilterPanelControl.xaml
    /// </summary>
    public partial class MeasureFilterPanelControl : UserControl, ITranslatableContent
    {
        /// <summary>
        /// Used only by UpdateLanguage, to look up the display names of document model properties
        /// for nine of the filter titles.
        /// </summary>
        private readonly IPropertyMetadataResolverManager propertyMetadataResolver;

        /// <summary>
        /// One control per filter property. The declaration order here differs from the order the
        /// controls are added to the panel, and only the panel order decides what the user sees.
        /// </summary>
        private MeasureFilterControl zone, source, cause, consequence, decidedDate, verifiedDate, measure, 
            responsibleForImplementation, responsibleForVerification, isDecided, isNotDecided,
            isVerified, isNotVerified, showComments, notes, type, alertFlag;

        /// <summary>
        /// Only the constructor assigns this. The controls take their starting values from it,
        /// OnUpdated writes them back, and Filter exposes the same object to callers.
        /// </summary>
        private IMeasuresFilterService filterConfig;
        public IMeasuresFilterService Filter => filterConfig;

        public MeasureFilterPanelControl()
        {
            InitializeComponent();

            // The constructor resolves this translator once for its own use. UpdateLanguage
            // resolves the translator again on each call.
            var translator = SeldavioServices.Get<IUITranslator>();

            propertyMetadataResolver = SeldavioServices.Get<IPropertyMetadataResolverManager>();
            filterConfig = SeldavioServices.Get<IMeasuresFilterService>();
            
            // Each control gets a title, the filter's current value from the service, the
            // OnUpdated callback and two flags. The titles set here are overwritten by
            // UpdateLanguage at the end of the constructor, and for nine controls the final title
            // comes from property metadata instead.
            measure = new MeasureFilterControl("Åtgärdsförslag¤".ToTranslatable().Translate(translator), filterConfig.MeasureFilter, OnUpdated, translator, false, true);
            zone = new MeasureFilterControl("Område¤plats där risk har identifierats".ToTranslatable().Translate(translator), filterConfig.ZoneFilter, OnUpdated, translator, true, false);
            source = new MeasureFilterControl("Riskkälla¤".ToTranslatable().Translate(translator), filterConfig.SourceFilter, OnUpdated, translator, false, false);
            cause = new MeasureFilterControl("Orsak¤".ToTranslatable().Translate(translator), filterConfig.CauseFilter, OnUpdated, translator, false, false);
            consequence = new MeasureFilterControl("Konsekvenser¤".ToTranslatable().Translate(translator), filterConfig.ConsequenceFilter, OnUpdated, translator, false, false);
            decidedDate = new MeasureFilterControl("Beslutad till¤".ToTranslatable().Translate(translator), filterConfig.DecidedDateFilter, OnUpdated, translator, true, false);
            verifiedDate = new MeasureFilterControl("Verifierad den¤".ToTranslatable().Translate(translator), filterConfig.VerifiedDateFilter, OnUpdated, translator, true, false);
            responsibleForImplementation = new MeasureFilterControl("Ansvarig för implementation¤".ToTranslatable().Translate(translator), filterConfig.ResponsibleForImplementationFilter, OnUpdated, translator, true, false);
            responsibleForVerification = new MeasureFilterControl("Ansvarig för verifiering¤".ToTranslatable().Translate(translator), filterConfig.ResponsibleForVerificationFilter, OnUpdated, translator, true, false);
            isDecided = new MeasureFilterControl("Beslutad¤".ToTranslatable().Translate(translator), filterConfig.IsDecidedFilter, OnUpdated, translator, true, false);
            isNotDecided = new MeasureFilterControl("Ej beslutad¤".ToTranslatable().Translate(translator), filterConfig.IsNotDecidedFilter, OnUpdated, translator, true, false);
            isVerified = new MeasureFilterControl("Verifierad¤".ToTranslatable().Translate(translator), filterConfig.IsVerifiedFilter, OnUpdated, translator, true, false);
            isNotVerified = new MeasureFilterControl("Ej verifierad¤".ToTranslatable().Translate(translator), filterConfig.IsNotVerifiedFilter, OnUpdated, translator, true, false);
            notes = new MeasureFilterControl("Anteckningar¤".ToTranslatable().Translate(translator), filterConfig.NotesFilter, OnUpdated, translator, false, false);
            type = new MeasureFilterControl("Åtgärdstyp¤".ToTranslatable().Translate(translator), filterConfig.MeasureType, OnUpdated, translator, true, false);
            alertFlag = new MeasureFilterControl("Färgmarkering för riskkälla¤the red/orange/green markers for the risk source".ToTranslatable().Translate(translator), filterConfig.AlertFlagFilter, OnUpdated, translator, true, false);
            showComments = new MeasureFilterControl("Visa kommentarer¤".ToTranslatable().Translate(translator), filterConfig.ShowCommentsFilter, OnUpdated, translator, true, false);

            // Children appear in the order they are added, so reordering these lines changes the
            // on-screen layout without affecting how OnUpdated collects values.
            panel.Children.Add(measure);
            panel.Children.Add(type);
            panel.Children.Add(zone);
            panel.Children.Add(source);
            panel.Children.Add(cause);
            panel.Children.Add(consequence);
            panel.Children.Add(decidedDate);
            panel.Children.Add(verifiedDate);
            panel.Children.Add(responsibleForImplementation);
            panel.Children.Add(responsibleForVerification);
            panel.Children.Add(isDecided);
            panel.Children.Add(isNotDecided);
            panel.Children.Add(isVerified);
            panel.Children.Add(isNotVerified);
            panel.Children.Add(notes);
            panel.Children.Add(alertFlag);
            panel.Children.Add(showComments);

            // Only these four controls take part in mutual exclusion. showComments and the other
            // filters can be active in any combination.
            isDecided.IsActiveChanged += OnFilterActiveChanged;
            isNotDecided.IsActiveChanged += OnFilterActiveChanged;
            isVerified.IsActiveChanged += OnFilterActiveChanged;
            isNotVerified.IsActiveChanged += OnFilterActiveChanged;

            imgFilter.Source = IconResources.GetIcon(IconEnum.FilterList).GetBitmap(24, Colors.Black);

            // This call must come after every control field is assigned, because UpdateLanguage
            // calls SetFilterTitle on each of them.
            UpdateLanguage();
        }

        /// <summary>
        /// Recomputes every title with the translator current at call time, so the panel can
        /// relabel itself without rebuilding the controls or losing their values.
        /// </summary>
        public void UpdateLanguage()
        {
            var translator = SeldavioServices.Get<IUITranslator>();
            
            // The string argument must match a property name on IMeasure or IRiskSource for the
            // resolver to find it. The verified-date title comes from "InspectionDate" and the
            // verification-responsible title from "Signature", so these labels follow those model
            // properties.
            measure.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IMeasure>("MeasureText").Translate(translator));
            zone.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IRiskSource>("Zone").Translate(translator));
            source.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IRiskSource>("Source").Translate(translator));
            cause.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IRiskSource>("Cause").Translate(translator));
            consequence.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IRiskSource>("Consequence").Translate(translator));
            decidedDate.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IMeasure>("DecidedDate").Translate(translator));
            verifiedDate.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IMeasure>("InspectionDate").Translate(translator));
            responsibleForImplementation.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IMeasure>("Responsible").Translate(translator));
            responsibleForVerification.SetFilterTitle(propertyMetadataResolver.GetNameOrDefault<SeldavioDocument.IMeasure>("Signature").Translate(translator));
            // The remaining eight titles use the same fixed translatable keys as the constructor.
            isDecided.SetFilterTitle("Beslutad¤".ToTranslatable().Translate(translator));
            isNotDecided.SetFilterTitle("Ej beslutad¤".ToTranslatable().Translate(translator));
            isVerified.SetFilterTitle("Verifierad¤".ToTranslatable().Translate(translator));
            isNotVerified.SetFilterTitle("Ej verifierad¤".ToTranslatable().Translate(translator));
            showComments.SetFilterTitle("Visa kommentarer¤".ToTranslatable().Translate(translator));
            type.SetFilterTitle("Åtgärdstyp¤".ToTranslatable().Translate(translator));
            alertFlag.SetFilterTitle("Färgmarkering för riskkälla¤the red/orange/green markers for the risk source".ToTranslatable().Translate(translator));
            notes.SetFilterTitle("Anteckningar¤".ToTranslatable().Translate(translator));
            // Only the type control gets a full UpdateLanguage call in addition to a new title.
            type.UpdateLanguage();
        }

        /// <summary>
        /// Listeners receive the service object itself, not a copy of its values, so they read
        /// whatever state it holds when they inspect it.
        /// </summary>
        public delegate void FilterUpdatedHandler(object sender, IMeasuresFilterService filterConfig);
        public event FilterUpdatedHandler FilterUpdated;
        
        /// <summary>
        /// The sender is ignored, and every one of the seventeen properties is rewritten regardless
        /// of which control changed. Eight text filters use AsStringFilter, the two dates use
        /// AsDateFilter, and five toggles use AsOnOffFilter. The type and alert-flag controls use
        /// their own accessors.
        /// </summary>
        private void OnUpdated(object sender)
        {
            filterConfig.ZoneFilter = zone.AsStringFilter;
            filterConfig.SourceFilter = source.AsStringFilter;
            filterConfig.CauseFilter = cause.AsStringFilter;
            filterConfig.ConsequenceFilter = consequence.AsStringFilter;
            filterConfig.DecidedDateFilter = decidedDate.AsDateFilter;
            filterConfig.VerifiedDateFilter = verifiedDate.AsDateFilter;
            filterConfig.MeasureFilter = measure.AsStringFilter;
            filterConfig.ResponsibleForImplementationFilter = responsibleForImplementation.AsStringFilter;
            filterConfig.ResponsibleForVerificationFilter = responsibleForVerification.AsStringFilter;
            filterConfig.IsDecidedFilter = isDecided.AsOnOffFilter;
            filterConfig.IsNotDecidedFilter = isNotDecided.AsOnOffFilter;
            filterConfig.IsVerifiedFilter = isVerified.AsOnOffFilter;
            filterConfig.IsNotVerifiedFilter = isNotVerified.AsOnOffFilter;
            filterConfig.ShowCommentsFilter = showComments.AsOnOffFilter;
            filterConfig.NotesFilter = notes.AsStringFilter;
            filterConfig.MeasureType = type.AsMeasureTypeFilter;
            filterConfig.AlertFlagFilter = alertFlag.AsAlertFlagFilter;

            // The event is raised only after all fields are written, so a listener never sees a
            // partly updated filter. The null-conditional call lets this run with no subscribers.
            FilterUpdated?.Invoke(this, filterConfig);
        }

        /// <summary>
        /// Keeps each pair (decided/not decided, verified/not verified) from being active together.
        /// For example, switching isDecided on while isNotDecided is on calls
        /// isNotDecided.SetToNonActive, which leaves only isDecided active.
        /// </summary>
        private void OnFilterActiveChanged(object sender, bool isActive)
        {
            // Each branch acts only when the sender becomes active, so turning a filter off leaves
            // its partner unchanged. If SetToNonActive raises IsActiveChanged with false, that
            // second call matches no branch, so the handlers cannot keep triggering each other.
            if (sender == isDecided && isActive)
                isNotDecided.SetToNonActive();

            if (sender == isNotDecided && isActive)
                isDecided.SetToNonActive();

            if (sender == isVerified && isActive)
                isNotVerified.SetToNonActive();

            if (sender == isNotVerified && isActive)
                isVerified.SetToNonActive();
        }

        private void tbSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
