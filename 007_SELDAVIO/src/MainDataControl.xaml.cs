/*
 * A WPF user control that edits a document's technical-documentation section: it gathers
 * translatable children once, finds its editor content by walking up the visual tree, and restyles
 * and retranslates its header blocks in UpdateLanguage. When the data context becomes an
 * ISeldavioDocument, it subscribes to the document's property changes so the report checkboxes are
 * re-enabled or disabled whenever the document changes. It also gives the logo image area a
 * LogoImageCollection that keeps at most one image in step with the document's LogoImage.
 * UpdateLanguage moves the command buttons out of two child panels into local grids, so
 * AdaptToScreenViewing only shows what is still left in those panels.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.Services.Settings;

namespace Seldavio;

public partial class MainDataControl : UserControl, IEditorContentContainer
{
    /// <summary>
    /// Filled once in the constructor, after InitializeComponent has built the tree; elements added
    /// to the tree later are not in this list and get no UpdateLanguage call from here.
    /// </summary>
    private readonly IReadOnlyList<ITranslatableContent> translatableContent;

    /// <summary>
    /// Either set through SetContent or found and cached by the EditorContent getter.
    /// </summary>
    internal IEditorContent editorContent;
    private ISettingsDataService settingsDataService;

    public MainDataControl()
    {
        InitializeComponent();

        // This must run after InitializeComponent, otherwise there would be no descendants to
        // collect.
        translatableContent = this.GetAllDescendants().OfType<ITranslatableContent>().EnsureList();
        settingsDataService = SeldavioServices.Get<ISettingsDataService>();
        // The stored setting is assigned to HideDropzone, and true is used when no value is
        // stored; Reload reads it again.
        logoImageContainer.HideDropzone = settingsDataService.GetObject<bool>("showdropzone").GetValueOrDefault(true);
    }

    IEditorContent IEditorContentContainer.EditorContent
    {
        get
        {
            // The value is cached only once an ancestor supplies it, so a lookup that finds
            // nothing is tried again on the next access.
            if (editorContent is null)
            {
                var parent = VisualTreeHelper.GetParent(this);
                // The search climbs at most 100 ancestors and stops early at the root, where
                // GetParent returns null. If nothing is found, the getter returns null.
                for (int i = 0; i < 100; i++)
                {
                    if (parent is null)
                        break;

                    if (parent is IEditorContentContainer result)
                    {
                        // This takes the nearest ancestor container's content, which may itself be
                        // resolved by that container's own upward search.
                        editorContent = result.EditorContent;
                        return editorContent;
                    }
                    else
                        parent = VisualTreeHelper.GetParent(parent);
                }
            }

            return editorContent;
        }
    }

    /// <summary>
    /// An explicit value set here skips the visual-tree search, because the getter only searches
    /// while the field is null.
    /// </summary>
    public void SetContent(IEditorContent content)
    {
        editorContent = content;
    }

    public void AdaptToScreenViewing()
    {
        // These are the same panels whose children UpdateLanguage moves into gridPartRequirement
        // and gridSignature, so after that move the panels have no buttons left to show.
        partRequirements.buttonsPanel.Visibility = Visibility.Visible;
        signatures.buttonsPanel.Visibility = Visibility.Visible;
    }
    public void Reload()
    {
        techDocOverview.Reload();
        // The setting is read again so a change made elsewhere shows up before the logo container
        // reloads.
        logoImageContainer.HideDropzone = settingsDataService.GetObject<bool>("showdropzone").GetValueOrDefault(true);
        logoImageContainer.Reload();
    }
    public void UpdateLanguage()
    {
        var translator = SeldavioServices.Get<IUITranslator>();
        // Bindings are refreshed first, and GrayUnGray then sets the checkbox enabled states for
        // the current document.
        this.TriggerDataBindingUpdate();
        GrayUnGray();
        var headerStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TechnicalDocumentationBlockHeader);
        var headerColors = headerStyle.ColorMap.Get(WpfControlState.Default);
        // Gives a block header rounded top corners only, using the theme's border brush, and
        // paints both the border and its text with the default-state header background.
        void setHeaderStyle(Border border, TextBlock textBlock)
        {
            var cr = headerStyle.Layout.CornerRadius;
            border.CornerRadius = new CornerRadius(cr, cr, 0, 0);
            border.BorderBrush = headerStyle.Layout.BorderBrush;
            border.Background = headerColors.Background.ToBrush();
            textBlock.SetFontAndForeground(headerStyle);
            textBlock.Background = headerColors.Background.ToBrush();
        }


        var commandsStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TechnicalDocumentationSubHeader);
        var commandColors = commandsStyle.ColorMap.Get(WpfControlState.Default);

        var sectionStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TechnicalDocumentationRowHeader);
        var sectionRow = sectionStyle.ColorMap.Get(WpfControlState.Default);

        var captionStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TechnicalDocumentationHeader);
        var captionColors = captionStyle.ColorMap.Get(WpfControlState.Default);

        {
            // The same themed background brush is used for the control and for its body panel.
            var backgroundColors = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TechnicalDocumentation).ColorMap.Get(WpfControlState.Default);
            var brush = backgroundColors.Background.ToBrush();
            this.Background = brush;
            bodyStackPanel.Background = brush;
        }
        lbTechDocCaption.Foreground = captionColors.Foreground.ToBrush();

        // Each header text is looked up through the translator, using the literal key as written.
        tbOverview.Text = translator.Translate("Översikt¤");
        tbRiskOptions.Text = translator.Translate("Riskbedömningsalternativ¤");
        tbGenerateReports.Text = translator.Translate("Generera rapporter/intyg¤");
        tbPartRequirement.Text = translator.Translate("Krav på ingående delmaskiner/apparater¤");
        tbDocumentReference.Text = translator.Translate("Dokumentation/konstruktionsunderlag¤");
        tbManufacturer.Text = translator.Translate("Tillverkare (och i förekommande fall dennes befullmäktigade representant). Ansvarig för försäkran.¤");
        tbSignature.Text = translator.Translate("Signaturförtydligande¤");
        tbVerification.Text = translator.Translate("Verifiering¤");
        tbLogo.Text = translator.Translate("Logo¤");
        setHeaderStyle(borderOverview, tbOverview);
        setHeaderStyle(borderRiskOptions, tbRiskOptions);
        setHeaderStyle(borderGenerateReports, tbGenerateReports);
        setHeaderStyle(borderDocumentReference, tbDocumentReference);
        setHeaderStyle(borderPartRequirement, tbPartRequirement);
        setHeaderStyle(borderManufacturer, tbManufacturer);
        setHeaderStyle(borderSignature, tbSignature);
        setHeaderStyle(borderVerification, tbVerification);
        setHeaderStyle(borderLogo, tbLogo);

        {
            int index = 0;
            // ToArray takes a snapshot, so removing children inside the loop does not change the
            // sequence being enumerated. On a second call the panel is already empty and nothing
            // moves.
            foreach (var item in partRequirements.buttonsPanel.Children.OfType<FrameworkElement>().ToArray())
            {
                item.Visibility = Visibility.Visible;
                item.Margin = new Thickness(2, 5, 8, 0);
                partRequirements.buttonsPanel.Children.Remove(item);
                // The position passed is index + 1, so the first moved button gets 1 and the
                // second gets 2.
                gridPartRequirement.AddElement(item, index + 1, 0, 1, 1);
                index++;
            }
        }
        {
            int index = 0;
            // This repeats the move above for the signatures panel into gridSignature.
            foreach (var item in signatures.buttonsPanel.Children.OfType<FrameworkElement>().ToArray())
            {
                item.Visibility = Visibility.Visible;
                item.Margin = new Thickness(2, 5, 8, 0);
                signatures.buttonsPanel.Children.Remove(item);
                gridSignature.AddElement(item, index + 1, 0, 1, 1);
                index++;
            }
        }
        techDocOverview.SetColors(commandColors);
        riskOptions.SetColors(commandColors);
        gridGenerateReports.Background = commandColors.Background.ToBrush();
        riskOptions.UpdateLanguage();
        techDocOverview.UpdateLanguage();
        // Document references get both the sub-header colours and the row-header colours, while
        // the other sections get only the sub-header colours.
        documentReference.SetColors(commandColors, sectionRow);
        verification.SetColors(commandColors);
        partRequirements.SetStyle(sectionStyle);

        lbTechDocCaption.Text = translator.Translate("Sammanställning av teknisk dokumentation¤");
        chk2ADeclaration.Content = translator.Translate("EG - Försäkran¤");
        chkCESign.Content = translator.Translate("CE-skylt/maskinskylt, layoutförslag¤");
        chkReport.Content = translator.Translate("Kontrollrapport¤");
        chkLiftingEquipmentTestReport.Content = translator.Translate("Provningsprotokoll för lyftutrustning¤");
        verification.UpdateLanguage();
        lbName.Text = translator.Translate("Namn¤") + ":";
        lbPosition.Text = translator.Translate("Befattning¤") + ":";
        lbManufacturer.Text = translator.Translate("Tillverkare¤") + ":";
        lbRepresentative.Text = translator.Translate("Representant¤") + ":";
        lbCompany1.Text = translator.Translate("Företag¤") + ":";
        lbAddress1.Text = translator.Translate("Adress¤") + ":";
        lbCompany2.Text = translator.Translate("Företag¤") + ":";
        lbAddress2.Text = translator.Translate("Adress¤") + ":";
        // The translation key here holds two parts separated by the marker, unlike the single-part
        // keys above.
        lbTechnicalDocResponsible.Text = translator.Translate("Behörig att sammanställa teknisk dokumentation¤vid teknisk dokumentation") + ":";
        lbTechDocName.Text = translator.Translate("Namn¤") + ":";
        lbTechDocAddress.Text = translator.Translate("Adress¤") + ":";
        documentReference.UpdateLanguage();
        partRequirements.UpdateLanguage();
        signatures.UpdateLanguage();
        // Each translatable descendant collected in the constructor is refreshed last, after the
        // named sections.
        foreach (var item in translatableContent)
        {
            item.UpdateLanguage();
        }
    }

    /// <summary>
    /// Does nothing when the data context is not an ISeldavioDocument, so the checkboxes keep their
    /// previous enabled state.
    /// </summary>
    private void GrayUnGray()
    {
        if (this.TryGetDataContext(out ISeldavioDocument seldavioDocument))
        {
            chk2ADeclaration.IsEnabled = seldavioDocument.CanGenerateDeclaration();
            chkCESign.IsEnabled = seldavioDocument.CanGenerateCE();
            // The report checkbox is enabled when either of the two document flags is set.
            chkReport.IsEnabled = seldavioDocument.MachineryDirective || seldavioDocument.UseOfWorkEquipment;

            var riskAssessmentOptions = SelectedRiskItemTypeHandler.Get(seldavioDocument);
            // This needs the machinery-directive flag together with at least one of two risk item
            // types: the default MD4 type or the type the EU2023 schema provider returns for "4".
            chkLiftingEquipmentTestReport.IsEnabled = seldavioDocument.MachineryDirective && (riskAssessmentOptions.Contains(DefaultRiskItemTypes.MD4) || riskAssessmentOptions.Contains(EU2023SchemaProvider.GetRiskItemTypeId("4")));
        }
    }

    private sealed partial class LogoImageCollection : ObservableCollectionBase<IImageView>
    {
        private static readonly ILogger logger = Toolbox.Logging.Logger.GetLogger<LogoImageCollection>();

        private int localEventStack;
        private readonly ISeldavioDocument seldavioDocument;

        public override IImageView New()
        {
            return new ImageView();
        }
        /// <summary>
        /// The document's logo is cleared and the collection is emptied before base.Remove runs for
        /// the given item.
        /// </summary>
        public override bool Remove(IImageView item)
        {
            SetLogoToEmpty();
            return base.Remove(item);
        }
        private void SetLogoToEmpty()
        {
            Interlocked.Increment(ref localEventStack);
            try
            {
                // The document's logo is reset to an empty id with no rotation, so the stored
                // document no longer references an image.
                seldavioDocument.LogoImage.DataId = ImmutableDataId.Empty;
                seldavioDocument.LogoImage.Rotation = ImageRotationEnum.None;
                Clear();
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller sees no exception.
                Toolbox.Logging.LoggerExtensions.Error(logger, ex);
            }
            finally
            {
                Interlocked.Decrement(ref localEventStack);
            }
        }
        public override void Add(IImageView item)
        {
            Interlocked.Increment(ref localEventStack);
            try
            {
                // Clearing first keeps at most one logo in the collection, so each Add replaces
                // the previous one.
                Clear();
                // A null item is treated as an empty image view, which writes empty values to the
                // document's logo and adds nothing.
                item ??= new ImageView();
                seldavioDocument.LogoImage.DataId = item.DataId;
                seldavioDocument.LogoImage.Rotation = item.Rotation;
                if (!item.IsNullOrEmpty())
                {
                    // The document's own LogoImage object is added, not the passed item, so the
                    // collection and the document share one instance.
                    base.Add(seldavioDocument.LogoImage);
                }
            }
            catch (Exception ex)
            {
                Toolbox.Logging.LoggerExtensions.Error(logger, ex);
            }
            finally
            {
                Interlocked.Decrement(ref localEventStack);
            }
        }
    }
    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (this.TryGetDataContext(out ISeldavioDocument seldavioDocument))
        {
            // Removing the handler before adding it means repeated data-context changes to the
            // same document leave only one subscription.
            seldavioDocument.PropertyChanged -= riskAssessmentOptionsChanged;
            seldavioDocument.PropertyChanged += riskAssessmentOptionsChanged;
            GrayUnGray();
            // Each new document gets a new logo collection bound to it, created with the
            // dispatcher service.
            logoImageContainer.DataContext = new LogoImageCollection(SeldavioServices.Get<IDispatcher>(), seldavioDocument);
        }
    }
    /// <summary>
    /// Any property change on the document triggers a check, whichever property it is.
    /// </summary>
    private void riskAssessmentOptionsChanged(object? sender, PropertyChangedEventArgs e)
    {
        GrayUnGray();
    }
}
