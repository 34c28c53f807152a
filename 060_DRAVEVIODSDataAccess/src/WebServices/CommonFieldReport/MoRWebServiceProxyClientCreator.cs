/*
 * Builds the MoR proxy clients that the field-report managers use to reach remote services. It
 * holds dependencies that are fixed at construction: workspace, configuration provider,
 * status-code translator, XML response parser, exception handler, logger and schema utilities.
 * Each XML proxy factory method passes all of these, plus the per-call endpoint, email, security
 * token and client, to a new client object. The REST proxy factory takes no endpoint and receives
 * only the email, token, client and status-code translator. A new proxy instance is created on
 * every call, and the creator itself keeps no state between calls.
 */
using System;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using DRAVEVIO.DS.MoR.Client;
using DRAVEVIO.DS.MoR.Client.Api;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DS.DataAccess.WebServices.CommonFieldReport
{
    public class MoRWebServiceProxyClientCreator : CfrWebServiceProxyCreator
    {
        /// <summary>
        /// Protected fields stay visible to subclasses. The configuration, schema utilities and
        /// workspace are private.
        /// </summary>
        protected readonly ICfrWebServiceExceptionHandler m_CfrWebServiceExceptionHandler;
        protected readonly IDSLoggerManager               m_loggerManager;
        protected readonly IWebServiceStatusCodeTranslator m_webServiceStatusCodeTranslator;
        protected readonly IXMLResponseParser m_XMLResponseParser;
        private readonly ICommonFieldReportConfigurationProvider          m_cfrConfiguration;
        private readonly ISchemaUtils                     m_schemaUtils;
        private readonly Workspace m_workspace;

        /// <summary>
        /// Stores each argument as given, with no null checks. A null dependency only surfaces once
        /// a proxy built from it is used.
        /// </summary>
        public MoRWebServiceProxyClientCreator(Workspace workspace,
                                              ICommonFieldReportConfigurationProvider cfrConfiguration,
                                              IWebServiceStatusCodeTranslator webServiceStatusCodeTranslator,
                                              IXMLResponseParser xmlResponseParser,
                                              ICfrWebServiceExceptionHandler cfrWebServiceExceptionHandler,
                                              IDSLoggerManager loggerManager, ISchemaUtils schemaUtils)
        {
            m_XMLResponseParser = xmlResponseParser;
            m_schemaUtils = schemaUtils;
            m_cfrConfiguration = cfrConfiguration;
            m_workspace = workspace;
            m_webServiceStatusCodeTranslator = webServiceStatusCodeTranslator;
            m_CfrWebServiceExceptionHandler = cfrWebServiceExceptionHandler;
            m_loggerManager = loggerManager;
        }

        /// <summary>
        /// Returns the concrete client through the interface type; CommonBoardStructureManager
        /// casts the result back to this same interface.
        /// </summary>
        public override IMorCommonBoardStructureWebServiceXmlProxy CreateCommonBoardStructureXmlProxy(Uri endpointUri, string email,
                                                                                                      string securityToken,
                                                                                                      string client)
        {
            return new MorCommonBoardStructureServiceXmlProxyClient(m_workspace, m_cfrConfiguration, endpointUri, email, securityToken, client, m_webServiceStatusCodeTranslator,
                                                                    m_XMLResponseParser, m_CfrWebServiceExceptionHandler, m_loggerManager, m_schemaUtils);
        }

        /// <summary>
        /// Builds the field-report client with the same shared dependencies, in the same order, as
        /// the other XML proxies.
        /// </summary>
        public override IMorFieldReportWebServiceXmlProxy CreateFieldReportXmlProxy(Uri endpointUri, string email, string securityToken,
                                                                                    string client)
        {
            return new MorFieldReportServiceXmlProxyClient(m_workspace, m_cfrConfiguration, endpointUri, email, securityToken, client, m_webServiceStatusCodeTranslator,
                                                           m_XMLResponseParser, m_CfrWebServiceExceptionHandler, m_loggerManager, m_schemaUtils);}

        /// <summary>
        /// Builds the installed-base client, which differs from the others only in the client type
        /// it creates.
        /// </summary>
        public override IMorInstalledBaseWebServiceXmlProxy CreateInstalledBaseXmlProxy(Uri endpointUri, string email,
                                                                                         string securityToken, string client)
        {
            return new MorInstalledBaseServiceXmlProxyClient(m_workspace, m_cfrConfiguration, endpointUri, email, securityToken, client, m_webServiceStatusCodeTranslator,
                                                             m_XMLResponseParser, m_CfrWebServiceExceptionHandler, m_loggerManager, m_schemaUtils);
        }

        /// <summary>
        /// Unlike the XML proxies, this client gets no workspace, configuration, parser, exception
        /// handler, logger or schema utilities.
        /// </summary>
        public override IMorRestProxy CreateRestProxy(string email, string securityToken, string client)
        {
            return new MorRestProxyClient(email, securityToken, client, m_webServiceStatusCodeTranslator);
        }

        /// <summary>
        /// Builds the selection-lists client. As with every factory method here, each call returns
        /// a separate instance, and nothing is cached or reused.
        /// </summary>
        public override IMorSelectionListsWebServiceXmlProxy CreateSelectionListsXmlProxy(Uri endpointUri, string email,
                                                                                           string securityToken,
                                                                                           string client)
        {
            return new MorSelectionListsServiceXmlProxyClient(m_workspace, m_cfrConfiguration, endpointUri, email, securityToken, client, m_webServiceStatusCodeTranslator,
                                                              m_XMLResponseParser, m_CfrWebServiceExceptionHandler, m_loggerManager, m_schemaUtils);
        }
    }
}
