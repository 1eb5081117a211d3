/*
 * Shows a layout for a CE sign, with translated labels, a logo image and a checkbox that sets the
 * document's DisplayOnCESign flag. The control cannot reach its editor content until it is in the
 * tree, so SetLogoImage runs from the constructor's DataContextChanged handler, from
 * OnVisualParentChanged and from logo property changes. On each run it tries again to resolve the
 * content and builds the checkbox once. On the first run whose logo notifies changes, it registers
 * three text boxes with the lookup service and subscribes to the logo. It then reloads the image.
 */
using Seldavio.Document.Model;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.ReadModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio
{
  public partial class CEOrMachineMark : UserControl
  {
    /// <summary>
    /// Stays true until a data context arrives whose LogoImage raises change events. Clearing it
    /// stops the registration and logo subscription from being added more than once.
    /// </summary>
    private bool firstDataContext = true;
    /// <summary>
    /// Resolved lazily by SetLogoImage. Stays null while TryResolveEditorContent fails, for example
    /// before the control has a visual parent.
    /// </summary>
    private SeldavioDocument.IEditorContent content;
    /// <summary>
    /// Built in code rather than XAML and stays null until content is found, which is why
    /// UpdateLanguage checks it.
    /// </summary>
    private CheckBox chkShowLogo;

    public CEOrMachineMark()
    {
      this.InitializeComponent();
      // Translation resolves a service through SeldavioServices, so it is skipped in the designer.
      if (!DesignerProperties.GetIsInDesignMode((DependencyObject) this))
        this.UpdateLanguage();
      this.DataContextChanged += (DependencyPropertyChangedEventHandler) ((s, e) => this.SetLogoImage());
    }

    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
      // A new visual parent can make TryResolveEditorContent succeed, so the logo and checkbox
      // setup is tried again.
      this.SetLogoImage();
      base.OnVisualParentChanged(oldParent);
    }

    private void SetLogoImage()
    {
      if (this.content == null)
        this.TryResolveEditorContent(out this.content);
      // The checkbox needs content, because its handlers write to content.Document. The null check
      // builds it only once.
      if (this.chkShowLogo == null && this.content != null)
      {
        IUITranslator service = SeldavioServices.Get<IUITranslator>();
        this.chkShowLogo = this.dasGrid.AddElement<CheckBox>(new CheckBox()
        {
          Content = service.Translate("Visa logotyp¤"),
          VerticalContentAlignment = VerticalAlignment.Center,
          Margin = new Thickness(0.0, 12.0, 0.0, 0.0)
        }, 0, 1, 1, 1);
        // The initial state is set before the handlers are attached, so it does not write back to
        // the document.
        this.chkShowLogo.IsChecked = new bool?(this.content.Document.DisplayOnCESign);
        // Checked and Unchecked share one rule: store IsChecked, and treat a null (indeterminate)
        // value as false.
        this.chkShowLogo.Checked += (RoutedEventHandler) ((s, e) =>
        {
          CheckBox chkShowLogo = this.chkShowLogo;
          this.content.Document.DisplayOnCESign = chkShowLogo != null && chkShowLogo.IsChecked.GetValueOrDefault();
        });
        this.chkShowLogo.Unchecked += (RoutedEventHandler) ((s, e) =>
        {
          CheckBox chkShowLogo = this.chkShowLogo;
          this.content.Document.DisplayOnCESign = chkShowLogo != null && chkShowLogo.IsChecked.GetValueOrDefault();
        });
      }
      SeldavioDocument.ISeldavioDocument dataContext;
      // Without a document data context, the image shown before is left unchanged.
      if (!this.TryGetDataContext<SeldavioDocument.ISeldavioDocument>(out dataContext))
        return;
      if (this.firstDataContext)
      {
        // If LogoImage does not implement INotifyPropertyChanged, the flag stays true and this
        // block is tried again on every call.
        if (dataContext.LogoImage is INotifyPropertyChanged logoImage)
        {
          this.firstDataContext = false;
          // The flag is already cleared here, so if content is still null this registration is not
          // attempted again.
          if (this.content != null)
            SeldavioServices.Get<IWpfDataToContentLookupService>().Register<DataId>((IDataHandlingContent<DataId>) new DataIdHandlingContentForFrameworkElements(this.content.Handle, (IEnumerable<FrameworkElement>) new FrameworkElement[3]
            {
              (FrameworkElement) this.tbYear,
              (FrameworkElement) this.tbSignCol1,
              (FrameworkElement) this.tbSignCol2
            }));
          logoImage.PropertyChanged += (PropertyChangedEventHandler) ((s, e) => this.SetLogoImage());
        }
      }
      SeldavioDocument.IImageView imageView = dataContext.GetLogo();
      // The image is tried first for this element, then through the content's
      // ImmutableDataManager. A null view, or null from both, clears the logo.
      this.logoImage.Source = (ImageSource) (imageView == null ? (BitmapSource) null : imageView.GetImageOrNull((FrameworkElement) this) ?? imageView.GetImageOrNull(this.content?.ImmutableDataManager));
    }

    public void UpdateLanguage()
    {
      IUITranslator service = SeldavioServices.Get<IUITranslator>();
      this.lbTitle.Text = service.Translate("CE-skylt¤");
      this.lbDesignProposal.Text = service.Translate("Förslag till utformning på CE-skylt¤");
      this.lbYearOfManufacture.Text = service.Translate("Tillverkningsår¤") + ":  ";
      this.lbMachineType.Text = service.Translate("Maskintyp¤") + ":";
      this.lbMachineNo.Text = service.Translate("Maskinnr¤") + ":";
      this.lbCertifyingBody.Text = service.Translate("Anmält organ¤") + ":";
      this.lbManufacturer.Text = service.Translate("Tillverkare¤") + ":";
      this.lbManufacturerRepresentative.Text = service.Translate("Representant¤") + ":";
      CheckBox chkShowLogo = this.chkShowLogo;
      if (chkShowLogo == null)
        return;
      chkShowLogo.Content = service.Translate("Visa logotyp¤");
    }
  }
}
