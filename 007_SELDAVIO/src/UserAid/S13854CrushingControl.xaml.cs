/*
 * Fills the text of a body-part crushing-distance illustration with translated labels. Call
 * UpdateLanguage after construction and again whenever the language changes; it gets the
 * translator from the service locator on every call.
 */
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using System.Windows.Controls;

namespace Seldavio.UserAid;

public partial class S13854CrushingControl : UserControl
{
   public S13854CrushingControl() => InitializeComponent();

   public void UpdateLanguage()
   {
      IUITranslator translator = SeldavioServices.Get<IUITranslator>();
      tbBodypart.Text = translator.Translate("Kroppsdel¤");
      runMinDistance.Text = translator.Translate("Minsta avstånd¤");
      tbIllustration.Text = translator.Translate("Illustration¤");
      tb349_BODY.Text = translator.Translate("Kropp¤");
      tb349_HEAD.Text = translator.Translate("Huvud¤");
      tb349_LEG.Text = translator.Translate("Ben¤");
      tb349_FOOT.Text = translator.Translate("Fot¤");
      tb349_TOES.Text = translator.Translate("Tår¤");
      tb349_ARM.Text = translator.Translate("Arm¤");
      tb349_FINGER.Text = translator.Translate("Finger¤");
      // The hand label is translated as one key holding three newline-separated lines. It is
      // applied through SetTextBlockStyledText rather than by assigning Text.
      tbHand.SetTextBlockStyledText(translator.Translate("Hand\nHandled\nKnytnäve¤"));
   }
}
