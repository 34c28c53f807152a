using System.Linq;

namespace DRAVEVIO.WizardEngine.Api.Reporting
{
    /// <summary>
    /// This object is used to store data required for merging a report
    /// </summary>
    public class ReportMergerModel
    {
        /// <summary>
        /// Creates a new instance of a merger model.
        /// Template file path comes from the configuration for templates and not from the configurations themselves.
        /// </summary>
        /// <param name="templateFilePath"></param>
        /// <param name="configId"></param>
        /// <param name="content"></param>
        public ReportMergerModel(string templateFilePath, string configId, string content)
        {
            // The template path is stored unchanged; it is expected to come from the template
            // configuration, not from the configuration that ConfigId names. Only Content can be
            // replaced after construction, because ConfigId and TemplateFilePath have private
            // setters.
            TemplateFilePath = templateFilePath;
            ConfigId = configId;
            Content = content;
        }

        /// <summary>
        /// Configuration id
        /// </summary>
        public virtual string ConfigId { get; private set; }

        /// <summary>
        /// To hold the content data
        /// </summary>
        public virtual string Content { get; set; }

        /// <summary>
        /// Template file path
        /// </summary>
        public virtual string TemplateFilePath { get; private set; }
    }
}
