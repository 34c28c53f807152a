/*
 * Provides the board-structure web service calls, each answered with a CfrWebserviceResponse. Four
 * data getters share one pattern: if the service is not configured they return
 * CfrWebserviceResponse.Empty, otherwise they look up an operation name in the configuration and
 * pass it to the private SendRequest. SendRequest refreshes the configuration from the caller's
 * expression evaluator, then hands the base class a proxy factory and a send delegate. HasAccess
 * first checks the credentials against the directory, and only then calls the remote
 * authentication operation.
 */
using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.MoR.Client;
using DRAVEVIO.DS.MoR.Client.Api;
using System;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DS.DataAccess.WebServices.CommonFieldReport
{
    public class CommonBoardStructureManager : BaseCFRManager, ICommonBoardStructureManager
    {
        public CommonBoardStructureManager(ICommonFieldReportConfigurationProvider cfrConfiguration, ICfrWebServiceProxyCreator creator, ICFRRequestFactory cfrRequestFactory, IAdAuthenticationManager adManager, ICfrWebServiceExceptionHandler cfrWebServiceExceptionHandler, IDSLoggerManager loggerManager)
            : base(cfrConfiguration, creator, cfrRequestFactory, adManager, cfrWebServiceExceptionHandler, loggerManager)
        {
        }

        /// <summary>
        /// True only when the configuration exists, has an endpoint URI and names a non-blank
        /// board-structure XSD; a whitespace-only XSD value counts as unconfigured.
        /// </summary>
        public bool IsCbsConfigured
        {
            get { return m_cfrConfiguration != null && m_cfrConfiguration.BoardStructureEndpointUri != null && !string.IsNullOrWhiteSpace(m_cfrConfiguration.BoardStructureXsd); }
        }

        public CfrWebserviceResponse GetBoardCabinetConfigList(string email, IExpressionEvaluator evaluator)
        {
            // Returns the empty response without building a proxy, so callers get no error when
            // the service is simply not set up.
            if (!IsCbsConfigured)
            {
                return CfrWebserviceResponse.Empty;
            }

            var methodName = m_cfrConfiguration.BoardStructure_getBoardCabinetConfigListMethodName;
            return SendRequest(email, evaluator, methodName);
        }

        public CfrWebserviceResponse GetBoardSettings(string email, IExpressionEvaluator evaluator)
        {
            if (!IsCbsConfigured)
            {
                return CfrWebserviceResponse.Empty;
            }

            var methodName = m_cfrConfiguration.BoardStructure_getBoardSettingsMethodName;
            return SendRequest(email, evaluator, methodName);
        }

        public CfrWebserviceResponse GetProductCabinetList(string email, IExpressionEvaluator evaluator)
        {
            if (!IsCbsConfigured)
            {
                return CfrWebserviceResponse.Empty;
            }

            var methodName = m_cfrConfiguration.BoardStructure_getProductCabinetListMethodName;
            return SendRequest(email, evaluator, methodName);
        }

        public CfrWebserviceResponse GetVersionLists(string email, IExpressionEvaluator evaluator)
        {
            if (!IsCbsConfigured)
            {
                return CfrWebserviceResponse.Empty;
            }

            var methodName = m_cfrConfiguration.BoardStructure_getVersionListsMethodName;
            return SendRequest(email, evaluator, methodName);
        }

        /// <summary>
        /// This method does not check IsCbsConfigured, unlike the getters.
        /// </summary>
        public CfrWebserviceResponse HasAccess(string email, string password, IExpressionEvaluator evaluator)
        {
            CfrWebserviceResponse ret;
            try
            {
                // The directory check runs first, so bad credentials never reach the web service.
                if (!m_adManager.Authenticate(email, password))
                {
                    // A failed login is reported with the ExceptionFromWebservice status, a
                    // translated message and an empty third argument.
                    ret = new CfrWebserviceResponse(WebServiceStatusCode.ExceptionFromWebservice, Translator.Translate(Strings.LABEL_USERNAMEORPASSWORDINCORRECT), string.Empty);
                }
                else
                {
                    // The operation name comes from the installed-base settings, but it is sent
                    // through the board-structure proxy and endpoint.
                    ret = SendRequest(email, evaluator, m_cfrConfiguration.InstalledBase_checkAuthenticationMethodName);
                }
            }
            catch (Exception ex)
            {
                // Catches failures from both the directory check and the request, and turns them
                // into a response through the shared handler.
                ret = (CfrWebserviceResponse)m_cfrWebServiceExceptionHandler.HandleAccessException(ex);
            }
            return ret;
        }

        private IMorCommonBoardStructureWebServiceXmlProxy CreateProxy(string email)
        {
            // The endpoint, security token and client are read from the configuration on every
            // call, so they reflect the latest UpdateConfiguration.
            return (IMorCommonBoardStructureWebServiceXmlProxy)m_creator.CreateCommonBoardStructureXmlProxy(m_cfrConfiguration.BoardStructureEndpointUri,
                                                                                                            email, m_cfrConfiguration.SecurityToken,
                                                                                                            m_cfrConfiguration.Client);
        }
        private CfrWebserviceResponse SendRequest(string email, IExpressionEvaluator evaluator, string methodName)
        {
            // This must run before the base SendRequest, because the proxy factory below reads
            // configuration values that the evaluator may change.
            m_cfrConfiguration.UpdateConfiguration(evaluator);

            // The proxy is built lazily through the lambda. The captured methodName is the
            // operation that the proxy sends.
            return SendRequest<IMorCommonBoardStructureWebServiceXmlProxy>(methodName, () => CreateProxy(email),
                                                                           (proxy, request) => proxy.SendRequest(methodName, request));
        }
    }
}
