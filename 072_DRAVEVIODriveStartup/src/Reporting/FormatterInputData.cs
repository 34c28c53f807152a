using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Reporting
{
    /// <summary>
    /// Carries the paths and links a report formatter reads; only Hyperlinks gets a value here, so
    /// every path property is null until the caller sets it.
    /// </summary>
    public class FormatterInputData
    {
        public FormatterInputData()
        {
            // Starts the list empty so callers can add links without a null check; a setter can
            // still replace it with null.
            this.Hyperlinks = new List<string>();
        }

        /// <summary>
        /// List of Links created the generator to be used in the document markup (HTML)
        /// </summary>
        public List<string> Hyperlinks { get; set; }

        /// <summary>
        /// Gets or sets the name of the output file.
        /// </summary>
        /// <value>
        /// The name of the output file.
        /// </value>
        public string OutputFile { get; set; }

        /// <summary>
        /// Gets or sets the plot directory.
        /// </summary>
        /// <value>
        /// The plot directory.
        /// </value>
        public string PlotDirectory { get; set; }

        /// <summary>
        /// Gets or sets the project file path.
        /// </summary>
        /// <value>
        /// The project file path.
        /// </value>
        public string ProjFilePath { get; set; }

        /// <summary>
        /// Gets or sets the XML template file.
        /// </summary>
        /// <value>
        /// The XML template file.
        /// </value>
        public string XmlTemplateFile { get; set; }

        /// <summary>
        /// Gets or sets the Data Loggers directory.
        /// </summary>
        /// <value>
        /// The Data Loggers directory.
        /// </value>
        public string DataLoggersDirectory { get; set; }
    }
}
