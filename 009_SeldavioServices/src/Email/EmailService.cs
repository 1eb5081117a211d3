/*
 * Builds a high-importance error-report mail through the Outlook COM interop and opens it on
 * screen for the user to send. Before the mail is created, PrepareLogAttachment zips the log
 * folder into the app data folder. If that step cannot produce a zip, the mail is shown without an
 * attachment.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.WorkInProgress;
using Microsoft.Office.Interop.Outlook;
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace Seldavio.Services.Email;

public class EmailService
{
    [RefactorNote("Jag har noterat att den här bara fungerar halvbra för den som inte har outlook installerat :)")]
    public static void CreateSupportMail(string licenseNumber, string company, string errorMessage)
    {
        // Returns an empty string when no zip was made, which the check before adding the
        // attachment relies on.
        var path = PrepareLogAttachment();

        var outlook = (Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("0006F03A-0000-0000-C000-000000000046")));
        var mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);

        mail.Subject = "Error report";
        mail.To = "support@vendor.example";
        mail.Body = $"{company}\r\n{licenseNumber}\r\n\r\nERROR:\r\n{errorMessage}";
        mail.Importance = OlImportance.olImportanceHigh;

        if (!string.IsNullOrWhiteSpace(path))
        {
            mail.Attachments.Add(path, OlAttachmentType.olByValue);
        }

        // Display only opens the item in a window, so the user can edit it or discard it.
        mail.Display();
    }

    private static string PrepareLogAttachment()
    {
        try
        {
            if (Directory.Exists(Logger.APP_DATA_FOLDER) && Directory.Exists(Logger.LOG_FOLDER))
            {
                var to = Path.Combine(Logger.APP_DATA_FOLDER, "logs.zip");

                // ZipFile.CreateFromDirectory throws if the target file already exists, so an
                // older logs.zip is removed first.
                if (File.Exists(to))
                {
                    File.Delete(to);
                }

                ZipFile.CreateFromDirectory(Logger.LOG_FOLDER, to);
                return to;
            }
        }
        catch
        { }

        return string.Empty;
    }
}
