/*
 * Fetches named selection lists and runs an authentication check through one remote
 * selection-lists service. Every public list getter passes a method name to
 * SendSelectionListRequest; most take it from m_cfrConfiguration, while
 * GetSelectionListByMethodName takes it from the caller. SendSelectionListRequest first applies
 * the caller's expression evaluator to the shared configuration. It then hands the base class's
 * SendRequest a proxy factory and a send callback. HasAccess adds an Active Directory password
 * check in front of that same path, so its remote query runs only after local authentication has
 * succeeded.
 */
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.MoR.Client;
using DRAVEVIO.DS.MoR.Client.Api;
using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory;
using System;
using System.Security;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using Autofac;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DS.DataAccess.WebServices.CommonFieldReport
{
    /// <summary>
    /// Field reference data web service implementation class
    /// </summary>
    public class SelectionListsManager : BaseCFRManager, ISelectionListsManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionListsManager"/> class.
        /// </summary>
        /// <param name="cfrConfiguration">The CFR configuration.</param>
        /// <param name="creator">The web service proxy creator.</param>
        /// <param name="cfrRequestFactory">The CFR request factory.</param>
        /// <param name="adManager">The authentication service</param>
        /// <param name="cfrWebServiceExceptionHandler">The CFR Web service exception handler</param>
        public SelectionListsManager(
            ICommonFieldReportConfigurationProvider cfrConfiguration,
            ICfrWebServiceProxyCreator creator,
            ICFRRequestFactory cfrRequestFactory,
            IAdAuthenticationManager adManager,
            ICfrWebServiceExceptionHandler cfrWebServiceExceptionHandler,
            IDSLoggerManager loggerManager)
            : base(cfrConfiguration, creator, cfrRequestFactory, adManager, cfrWebServiceExceptionHandler, loggerManager)
        {
            // EMPTY
        }

        #region Voyager configuration
        /// <summary>
        /// Each getter differs from the others only in the configured method name it passes, so
        /// adding a list means adding a configuration entry and a one-line method of this shape.
        /// </summary>
        public CfrWebserviceResponse GetConverterIndustryList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getConverterIndustryListMethodName);
        }

        public CfrWebserviceResponse GetConverterStatusList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getConverterStatusListMethodName);
        }

        public CfrWebserviceResponse GetConverterTerminatedUpdateStatusList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getConverterTerminatedUpdateStatusListMethodName);
        }
        #endregion Voyager configuration

        #region IEV0 configuration
        public CfrWebserviceResponse GetMachineApplicationList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getMachineApplicationListMethodName);
        }

        public CfrWebserviceResponse GetMachineConnectionList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getMachineConnectionListMethodName);
        }

        public CfrWebserviceResponse GetMachineMotorTypeList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getMachineMotorTypeListMethodName);
        }

        public CfrWebserviceResponse GetMachineRetrofitList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getMachineRetrofitListMethodName);
        }

        public CfrWebserviceResponse GetProductList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getProductListMethodName);
        }
        #endregion IEV0 configuration

        /// <summary>
        /// The method name is passed through unchanged, so the caller is responsible for supplying
        /// a name the selection-lists endpoint accepts.
        /// </summary>
        public CfrWebserviceResponse GetSelectionListByMethodName(string email, string methodName, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, methodName);
        }

        #region Common configuration
        public CfrWebserviceResponse GetTransformerManufacturingCountryList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getTransformerManufacturingCountryListMethodName);
        }

        public CfrWebserviceResponse GetTransformerPulseNumberList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getTransformerPulseNumberListMethodName);
        }

        public CfrWebserviceResponse GetTransformerTypeList(string email, IExpressionEvaluator evaluator)
        {
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.SelectionLists_getTransformerTypeListMethodName);
        }
        #endregion Common configuration

        /// <summary>
        /// This has two stages: a local Active Directory check, then a remote check_authentication
        /// call through the selection-lists path. The remote call is reached only when Authenticate
        /// returns true without throwing.
        /// </summary>
        public CfrWebserviceResponse HasAccess(string email, string password, IExpressionEvaluator evaluator)
        {
            try
            {
                // The password is used only here. The remote request that follows carries only the
                // email and the configured token and client.
                bool successful = m_adManager.Authenticate(email, password);

                if (!successful)
                {
                    // A rejected password gives an AuthenticationFailed response with a translated
                    // message and an empty third argument, and no web service call is made.
                    return new CfrWebserviceResponse(WebServiceStatusCode.AuthenticationFailed, Translator.Translate("udtmStrPasswordDoesntMatch"), string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Any exception from Authenticate becomes a response through the exception
                // handler, so HasAccess returns a response on this path instead of propagating the
                // exception.
                return m_cfrWebServiceExceptionHandler.HandleAccessException(ex);
            }

            // NB this authentication query comes through the same system that fetches selection lists, but we use SelectionListsEndpointUri to get the check_authentication method.
            return this.SendSelectionListRequest(email, evaluator, m_cfrConfiguration.InstalledBase_checkAuthenticationMethodName);
        }

        /// <summary>
        /// Creates the selection lists proxy.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns></returns>
        private IMorSelectionListsWebServiceXmlProxy CreateSelectionListsProxy(string email)
        {
            // The proxy is built for the selection-lists endpoint and carries the caller's email
            // along with the configured security token and client. Because these values are read
            // from m_cfrConfiguration when this runs, they reflect the most recent
            // UpdateConfiguration call.
            return m_creator.CreateSelectionListsXmlProxy(m_cfrConfiguration.SelectionListsEndpointUri, email, m_cfrConfiguration.SecurityToken, m_cfrConfiguration.Client);
        }

        /// <summary>
        /// This is the single route that every public method here uses to reach the remote service.
        /// </summary>
        private CfrWebserviceResponse SendSelectionListRequest(string email, IExpressionEvaluator evaluator, string methodName)
        {
            // This must run before SendRequest. The proxy factory reads the endpoint, token and
            // client from the same configuration object, so reversing the order would build the
            // proxy from values left by an earlier evaluator.
            m_cfrConfiguration.UpdateConfiguration(evaluator);
            // The proxy is created lazily through the factory lambda, so SendRequest decides when
            // it is built. The send callback closes over methodName, so the same name is used for
            // the request and for the remote call.
            return this.SendRequest<IMorSelectionListsWebServiceXmlProxy>(
                    methodName,
                    () => this.CreateSelectionListsProxy(email),
                    (proxy, request) => proxy.SendRequest(methodName, request)
                );
        }
    }
}
