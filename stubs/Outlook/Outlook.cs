// Stand-in for Microsoft.Office.Interop.Outlook (Outlook's COM interop, which no package registry serves):
// only the types and members that Seldavio.Services.Email.EmailService calls. The Outlook application itself is
// created through COM (Activator.CreateInstance on Outlook's CLSID); where Outlook is not installed that call
// fails before any member here is reached, which is EmailService's error path.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlImportance
    {
        olImportanceHigh = 2
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }

    public interface Application
    {
        object CreateItem(OlItemType ItemType);
    }

    public interface MailItem
    {
        string Subject { get; set; }
        string To { get; set; }
        string Body { get; set; }
        OlImportance Importance { get; set; }
        Attachments Attachments { get; }
        void Display(object? Modal = null);
    }

    public interface Attachments
    {
        object Add(object Source, object Type);
    }
}
