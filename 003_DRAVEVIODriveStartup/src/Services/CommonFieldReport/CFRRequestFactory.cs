/*
 * Builds request strings for the field report service. Most requests fill a constant format string
 * with a product name, running number, serial number or method name. The templated request instead
 * runs a full pipeline: it gets the configuration's selection lists, turns them into intermediate
 * XML, finds the package scheme whose MethodName matches, checks that its file exists and applies
 * it as an XSLT stylesheet. Each failing step throws one of the three exception types declared
 * below.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Xsl;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.DriveStartup.Utils.Xslt;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.Services.CommonFieldReport
{
    public class CFRRequestFactory : ICFRRequestFactory
    {
        /// <summary>
        /// Protected rather than private, so derived factories can reach the selection lists too.
        /// </summary>
        protected readonly ISelectionListContainersManager m_selectionListContainersManager;
        private readonly IFileSystem m_fileSystem;
        private readonly ICFRIntermediateConfigurationFactory m_intermediateConfigurationFactory;
        private readonly IProjectManagementService m_projectManagementService;
        private readonly IXsltTransformerFactory m_transformerFactory;

        public CFRRequestFactory(ICFRIntermediateConfigurationFactory intermediateConfigurationFactory, IProjectManagementService projectManagementService, IFileSystem fileSystem, IXsltTransformerFactory transformerFactory, IConfigpkgLanguageService configpkgLanguageService, IApplicationLanguageService applicationLanguageService, ISelectionListContainersManager selectionListContainersManager)
        {
            m_intermediateConfigurationFactory = intermediateConfigurationFactory;
            m_projectManagementService = projectManagementService;
            m_fileSystem = fileSystem;
            m_transformerFactory = transformerFactory;
            m_selectionListContainersManager = selectionListContainersManager;
        }

        /// <summary>
        /// productName is format argument 0 and serialRunningNumber is argument 1; where each lands
        /// depends on the constant's placeholders.
        /// </summary>
        public string CreateCbsRequestByProductNameRunningNo(string productName, string serialRunningNumber)
        {
            return string.Format(CommonFieldReportRequestType.GET_CODES_BY_PRODUCTNAME_AND_RUNNING_NO,
                productName, serialRunningNumber);
        }

        public string CreateCbsRequestBySerialNo(string serialNo)
        {
            return string.Format(CommonFieldReportRequestType.GET_CODES_BY_SERIAL_NO, serialNo);
        }

        /// <summary>
        /// When messages is null, no XSLT listener is attached and the list stays null. Otherwise
        /// its old entries are replaced by the messages the stylesheet emitted, so a list holding
        /// three stale entries ends up holding only this transform's output.
        /// </summary>
        public string CreateCFRRequestWithTemplate(IConfiguration configuration, string methodName, ref List<string> messages)
        {
            var localMessages = new List<string>();

            // Messages go to a private buffer first, so if Transform throws, the caller's list
            // keeps its earlier contents.
            void MessageReceiver(object sender, XsltMessageEncounteredEventArgs e)
            {
                localMessages.Add(e.Message);
            }

            SelectionList[] selectionLists = m_selectionListContainersManager.GetSelectionLists(configuration);
            string originalXml = m_intermediateConfigurationFactory.Create(configuration, selectionLists);
            // A null or empty result stops the request before any package lookup is done.
            if (string.IsNullOrEmpty(originalXml))
            {
                throw new CFRIntermediateConfigurationCreateException(string.Format(CommonFieldReportApi.MESSAGE_INTERMEDIATE_CONFIGURATION_NOT_CREATED, methodName));
            }

            // Null packages and packages without an application configuration are skipped. The
            // first package that has a scheme with this MethodName is chosen.
            var drivestartupPackage = m_projectManagementService.CurrentPackages.OfType<DriveStartupPackage>().Where(p => p?.ApplicationConfiguration != null).FirstOrDefault(p => p.ApplicationConfiguration.Schemes != null && p.ApplicationConfiguration.Schemes.Any(s => s.MethodName == methodName));

            // The same predicate runs again on the chosen package; if several schemes share the
            // name, the first one wins.
            var scheme = drivestartupPackage?.ApplicationConfiguration.Schemes.FirstOrDefault(s => s.MethodName == methodName);

            // Both a missing package and a missing scheme produce the same exception and message.
            if (drivestartupPackage == null)
            {
                throw new CFRSchemeNotFound(string.Format(CommonFieldReportApi.MESSAGE_SCHEME_NOT_FOUND, methodName));
            }

            if (scheme == null)
            {
                throw new CFRSchemeNotFound(string.Format(CommonFieldReportApi.MESSAGE_SCHEME_NOT_FOUND, methodName));
            }

            // The scheme path is taken relative to the folder of the package that declared it.
            var schemeFile = m_fileSystem.Path.Combine(drivestartupPackage.Path, scheme.Path);
            if (!m_fileSystem.File.Exists(schemeFile))
            {
                throw new CFRSchemeFileNotExist(string.Format(CommonFieldReportApi.MESSAGE_SCHEME_FILE_NOT_EXIST, methodName));
            }

            // A null handler tells the transformer that no one is listening for stylesheet
            // messages.
            XsltMessageEncounteredEventHandler messageHandler = null;
            if (messages != null)
            {
                messageHandler = MessageReceiver;
            }

            var transformer = m_transformerFactory.CreateFromFile(schemeFile);

            // The stylesheet gets the parameters from GetTransformParams, which is empty here, so
            // no xsl:param values are set.
            string result = transformer.Transform(originalXml, messageHandler, GetTransformParams());

            if (messages != null)
            {
                messages.Clear();
                messages.AddRange(localMessages);
            }

            return result;
        }


        public string CreateCheckAuthenticationRequest()
        {
            return CreateParameterlessRequestByMethodName(CommonFieldReportRequestType.CHECK_AUTHENTICATION);
        }

        public string CreateInstalledBaseRequest(string productName, string serialRunningNumber)
        {
            return string.Format(CommonFieldReportRequestType.GET_INSTALLED_BASE_BY_PRODUCTNAME_AND_RUNNING_NO,
                productName, serialRunningNumber);
        }

        public string CreateInstalledBaseRequestBySerialNo(string serialNo)
        {
            return string.Format(CommonFieldReportRequestType.GET_INSTALLED_BASE_BY_SERIAL_NO, serialNo);
        }

        /// <summary>
        /// Fills the template with the method name alone; CreateCheckAuthenticationRequest relies
        /// on it.
        /// </summary>
        public string CreateParameterlessRequestByMethodName(string methodName)
        {
            return string.Format(CommonFieldReportRequestType.PARAMETER_LESS_METHOD_TEMPLATE, methodName);
        }


        /// <summary>
        /// Returns a new empty dictionary on every call, so callers may change it without affecting
        /// later transforms.
        /// </summary>
        public Dictionary<string, object> GetTransformParams()
        {
            return new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// Thrown when the intermediate configuration XML comes back null or empty.
    /// </summary>
    public class CFRIntermediateConfigurationCreateException : System.Exception
    {

        public CFRIntermediateConfigurationCreateException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when the matched scheme's combined path does not exist on the file system.
    /// </summary>
    public class CFRSchemeFileNotExist : System.Exception
    {

        public CFRSchemeFileNotExist(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when no package, or no scheme within it, matches the method name.
    /// </summary>
    public class CFRSchemeNotFound : System.Exception
    {

        public CFRSchemeNotFound(string message)
            : base(message)
        {
        }
    }
}
