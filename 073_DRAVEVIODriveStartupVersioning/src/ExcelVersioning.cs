/*
 * Reads the version of an .xls workbook from its custom document properties through the DSOFile
 * OLE property reader, and always reports itself as read-only.
 */
namespace DRAVEVIO.DriveStartup.Versioning
{
    using System.Collections.Generic;
    using DSOFile;

    public class ExcelVersioning : IVersioning
    {
        public bool Readonly
        {
            get { return true; }
        }

        public IEnumerable<string> SupportedExtensions
        {
            get { return new List<string>() { ".xls" }; }
        }

        public string VersioningType
        {
            get { return "Excel"; }
        }

        public string GetVersion(string fileName)
        {
            string version = null;
            var dsoFile = new OleDocumentPropertiesClass();
            try
            {

            dsoFile.Open(fileName, true, dsoFileOpenOptions.dsoOptionOpenReadOnlyIfNoWriteAccess);

            foreach (CustomProperty property in dsoFile.CustomProperties)
            {
                // Only a string-typed property named "Version", matched without regard to case,
                // counts; the first match is returned.
                if (property.Type == dsoFilePropertyType.dsoPropTypeString && 
                    string.Compare(property.Name, "Version", true) == 0)
                {
                    version = property.Value as string;
                    return version;
                }
            }

            // If no property matches, the result is an empty string, not null.
            return string.Empty;
            }
            finally
            {
                // Runs on every exit from the try block, including the early return, so the
                // property reader is closed each time.
                dsoFile.Close(false);
            }
        }
    }
}
