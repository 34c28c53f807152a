using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DRAVEVIO.WizardEngine.Api.Reporting;

namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{    
    /// <summary>
    /// XML-serialized report template. XmlSerializer needs the public parameterless constructor.
    /// The constructor leaves DocumentTemplate and ReportTemplateFiles null, and XmlSerializer
    /// omits null attributes when writing.
    /// </summary>
    public class ReportTempate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTempate"/> class.
        /// </summary>
        public ReportTempate()
        {
            // Path starts empty rather than null, so the path attribute is always written even
            // when no value is set.
            Path = string.Empty;
            // Docx is the format a template gets when its format attribute is missing from the
            // XML.
            ReportFormat = ReportFormat.Docx;
        }
        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("path")]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        [XmlAttribute("format")]
        public ReportFormat ReportFormat { get; set; }

        /// <summary>
        /// Gets or sets the document template.
        /// </summary>
        /// <value>
        /// The document template.
        /// </value>
        [XmlAttribute("documentTemplate")]
        public string DocumentTemplate { get; set; }

        /// <summary>
        /// Gets or sets the report template files.
        /// </summary>
        /// <value>
        /// The report template files.
        /// </value>
        [XmlArray("ReportTemplateFiles")]
        [XmlArrayItem("ReportTemplateFile")]
        public List<ReportTemplateFile> ReportTemplateFiles { get; set; }
    }

    /// <summary>
    /// One file of a template. A missing type attribute reads as the default enum value.
    /// </summary>
    public class ReportTemplateFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplateFile"/> class.
        /// </summary>
        public ReportTemplateFile()
        {
            // Empty rather than null, so the path attribute is always written.
            Path = string.Empty;
        }
        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("path")]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [XmlAttribute("type")]
        public ReportTemplateFileType Type { get; set; }
    }
}
