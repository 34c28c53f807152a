using System.Collections.Generic;
using System.Xml;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;

namespace DRAVEVIO.DriveStartup.Parameters.StepsDefinition
{
    /// <summary>
    /// What the steps definition source holds: the loaded files by name, their parameter items by
    /// address, the strategies that load and save the files, and the step being visited.
    /// </summary>
    public partial class StepsDefinitionParametersSource
    {
        private Dictionary<string, XmlDocument> m_xmlFiles = new Dictionary<string, XmlDocument>();
        private Dictionary<string, List<StepsDefinitionParameterSourceItem>> m_parameterItems = new Dictionary<string, List<StepsDefinitionParameterSourceItem>>();
        private IXmlLoadingStrategy loadingStrategy;
        private IXmlSavingStrategy savingStrategy;

        public StepsDefinitionParametersSource(IXmlLoadingStrategy loadingStrategy, IXmlSavingStrategy savingStrategy, IDSLoggerManager loggerManager)
            : base(loggerManager)
        {
            this.loadingStrategy = loadingStrategy;
            this.savingStrategy = savingStrategy;
            // The component types of the parameters are read from the steps definition schema, as
            // the step designer's type extractor reads them; a schema set before stays.
            XmlParameterSchemaReader.Schema = XmlParameterSchemaReader.Schema ?? DRAVEVIO.DriveStartup.ResourcesLib.Properties.Resources.StepsDefinitionSchema;
            // Its items take copied values and are accepted (their State), as the comparer's Update and Accept do.
            Capabilities = ParameterSourceCapabilities.Update | ParameterSourceCapabilities.Accept;
            SupportedDriveLanguagesList = new List<IDriveLanguageSourceItem> { new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true)) };
        }

        /// <summary>The id of the step whose components are being visited.</summary>
        protected string StepId { get; set; }
    }
}
