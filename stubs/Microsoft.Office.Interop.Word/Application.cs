// Stand-in for Microsoft.Office.Interop.Word (COM interop of the Word application, not served by NuGet):
// a plain application with no word processor behind it, so opening a document fails as it does on a
// machine without Word, and the code reports that Word is not available.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public enum WdExportFormat
    {
        wdExportFormatPDF
    }

    public enum WdSaveFormat
    {
        wdFormatDocumentDefault
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges
    }

    public enum WdOriginalFormat
    {
        wdOriginalDocumentFormat
    }

    public delegate void ApplicationEvents4_QuitEventHandler();

    public interface ApplicationEvents4_Event
    {
        event ApplicationEvents4_QuitEventHandler Quit;
    }

    public class Application : ApplicationEvents4_Event
    {
        private ApplicationEvents4_QuitEventHandler quit;

        event ApplicationEvents4_QuitEventHandler ApplicationEvents4_Event.Quit
        {
            add => quit += value;
            remove => quit -= value;
        }

        public Documents Documents { get; } = new Documents();

        public void Quit(object saveChanges = null, object OriginalFormat = null, object RoutingSlip = null)
        {
            quit?.Invoke();
        }
    }

    public class Documents
    {
        public Document Open(object fileName)
        {
            throw new COMException("No word processor is installed on this machine.");
        }
    }

    public class Document
    {
        public void ExportAsFixedFormat(string outputFileName, WdExportFormat exportFormat, bool openAfterExport = false)
        {
        }

        public void SaveAs2(object fileName = null, object fileFormat = null)
        {
        }

        public void Close(object saveChanges = null, object originalFormat = null, object routeDocument = null)
        {
        }
    }
}
