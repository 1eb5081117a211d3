/*
 * Shows the PLr migration errors recorded on the open document in a plain list window. Each error
 * gets one line with its risk type, section, risk source number and the migrated and correct F
 * values, plus a translated note when the reduction was lost.
 */
namespace Seldavio
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Seldavio.Document.Model.SeldavioDocument;
    using Seldavio.Globalization.Tools;
    using Seldavio.Services;
    using Seldavio.UI.Wpf;

    /// <summary>
    /// Visar de riskkällor vars PLr-värde (F) blev fel vid migreringen (I365), så att användaren kan rätta dem.
    /// </summary>
    public sealed class PLrMigrationErrorViewerWindow : Window
    {
        public PLrMigrationErrorViewerWindow(IEditorContent editorContent, IUITranslator translator, IUserHostVariableService userHostVariableService)
        {
            this.Title = translator.Translate("Fel vid migrering av PLr¤");
            // The list is built once here, so later changes to the document are not shown;
            // RiskSourceIndex is zero-based, hence the +1.
            this.Content = new ListBox
            {
                Margin = new Thickness(10),
                ItemsSource = editorContent.Document.GetPLrMigrationErrors()
                    .Select(x => $"{x.RiskType} {x.Section}, {translator.Translate("riskkälla¤")} {x.RiskSourceIndex + 1}: F {x.MigratedPLrF} → {x.CorrectPLrF}"
                        + (x.CorrectReduceWasLost ? $" ({translator.Translate("reducering förlorad¤")})" : string.Empty))
                    .ToList()
            };
            this.InitWindowSizeAndLocation(userHostVariableService, "PLrMigrationErrorViewerWindow", sizeToContent: SizeToContent.WidthAndHeight);
        }
    }
}
