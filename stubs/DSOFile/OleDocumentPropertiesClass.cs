// Stand-in for DSOFile (COM server reading the properties of OLE documents, not served by NuGet): a plain
// reader that opens the file and finds no custom properties, since the COM server is not on this machine.
using System.Collections.Generic;
using System.IO;

namespace DSOFile
{
    public enum dsoFileOpenOptions
    {
        dsoOptionOpenReadOnlyIfNoWriteAccess
    }

    public enum dsoFilePropertyType
    {
        dsoPropTypeString
    }

    public class CustomProperty
    {
        public string Name { get; set; }

        public dsoFilePropertyType Type { get; set; }

        public object Value { get; set; }
    }

    public class OleDocumentPropertiesClass
    {
        public List<CustomProperty> CustomProperties { get; } = new List<CustomProperty>();

        public void Open(string fileName, bool readOnly, dsoFileOpenOptions options)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("File not found.", fileName);
            }
        }

        public void Close(bool saveBeforeClose)
        {
            CustomProperties.Clear();
        }
    }
}
