/*
 * Handles exceptions reported to the dispatcher by logging them and asking the user whether to
 * send an error report. The static HandleException does the work and can also be called directly;
 * the interface method ignores the failing action and passes on only the exception. On Yes, a
 * support mail is created with the licensee details and the exception's message and stack trace.
 */
using System;
using System.Windows;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using Seldavio.UI.Wpf;
using static Seldavio.UI.Wpf.QuestionResolvers.CeMessageBox;
using Seldavio.UI.Wpf.Resources;
using Seldavio.Services;
using Seldavio.Services.Email;
using Seldavio.Licensing;
using Seldavio.Licenses;
using Seldavio.Toolbox.IOC;

namespace Seldavio
{
    [Seldavio.Toolbox.IOC.AutoRegister]
    public sealed class DispatcherExceptionHandler : Seldavio.Toolbox.Threads.IDispatcherExceptionHandler
    {
        private static readonly ILogger logger = Logger.GetLogger<DispatcherExceptionHandler>();

        void Seldavio.Toolbox.Threads.IDispatcherExceptionHandler.HandleException(Action failingAction, Exception exception)
        {
            HandleException(exception);
        }

        internal static void HandleException(Exception exception)
        {
            logger.Append(Seldavio.Toolbox.Logging.LogLevel.Exception, "An internal error occured", exception);

            // The question is shown through a synchronous Invoke on the WPF application's
            // dispatcher, so the caller waits until the user answers. Any answer other than Yes
            // simply continues.
            Application.Current.Dispatcher.Invoke(delegate
            {
                var uiTranslator = SeldavioServices.Get<IUITranslator>();
                var result = ShowYesNo(
                    "Okänt fel har inträffat¤".ToTranslatable(),
                    "Skicka felrapport¤".ToTranslatable(),
                    "Fortsätt¤".ToTranslatable(),
                    uiTranslator,
                    IconEnum.Question);

                switch (result)
                {
                    case Seldavio.UI.Wpf.QuestionResolvers.CeMessageBox.MessageBoxResult.Yes:
                        GetLicenseeSafe(out string licenseNumber, out string company);
                        EmailService.CreateSupportMail(licenseNumber, company, exception.Message + "\r\n\r\n" + exception.StackTrace);

                        break;
                }
            });
        }

        /// <summary>
        /// Never throws. Any exception while reading the license state puts a placeholder in both
        /// outputs, and a missing state, licensee or field gives "(null)" for that value.
        /// </summary>
        private static void GetLicenseeSafe(out string licenseNumber, out string company)
        {
            try
            {
                var licenseInfo = SeldavioServices.Get<ILicenseService>().GetState()?.LicenseeInfo;
                licenseNumber = licenseInfo?.LicenseNumber ?? "(null)";
                company = licenseInfo?.Company ?? "(null)";
            }
            catch
            {
                licenseNumber = "(cannot resolve licensee)";
                company = "(cannot resolve licensee)";
            }
        }
    }
}
