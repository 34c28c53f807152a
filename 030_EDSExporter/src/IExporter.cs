using System.Collections.Generic;

namespace EDSExporter
{
    public interface IExporter
    {
        /// <summary>
        /// Export the data to a single file with the specified file name.
        /// </summary>
        void Export(string fileName, List<EDSParameterGroup> groupList, EdsHeaderData headerData);

        /// <summary>
        /// Gets the description of the export for the specified drive.
        /// </summary>
        string GetDescription(string drive, string optionVersionMajor);

        /// <summary>
        /// SREA exporters return the exporter type name here and from GetOptionName.
        /// </summary>
        string GetDeviceName();

        /// <summary>
        /// The extension is also used to build the template file name.
        /// </summary>
        string GetFileExtension();

        string GetOptionName();
    }
}
