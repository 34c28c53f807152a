/*
 * Base for managers that call the common field report web service through disposable proxies.
 * Derived classes supply a method name, a proxy factory and a delegate that performs the call.
 * SendRequest builds a parameterless request for that method, creates the proxy, runs the call and
 * disposes the proxy it created. Failures come back as CfrWebserviceResponse values rather than
 * exceptions: CannotConnect for missing inputs, or the exception handler's result for thrown
 * errors. The protected fields are set once in the constructor for use by derived classes.
 */
namespace DRAVEVIO.DS.DataAccess.WebServices.CommonFieldReport
{
    using System;
    using DRAVEVIO.Configuration;
    using DRAVEVIO.DriveStartup.ResourcesLib;
    using Languages = DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DS.DataAccess.Api.WebServices;
    using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
    using DRAVEVIO.DS.MoR.Client;
    using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory;

    public class BaseCFRManager
    {
        protected readonly IAdAuthenticationManager m_adManager;

        protected readonly ICommonFieldReportConfigurationProvider m_cfrConfiguration;

        protected readonly ICFRRequestFactory m_cfrRequestFactory;

        protected readonly ICfrWebServiceExceptionHandler m_cfrWebServiceExceptionHandler;

        protected readonly ICfrWebServiceProxyCreator m_creator;

        protected readonly IDSLoggerManager m_loggerManager;

        public BaseCFRManager(ICommonFieldReportConfigurationProvider cfrConfiguration, ICfrWebServiceProxyCreator creator, ICFRRequestFactory cfrRequestFactory, IAdAuthenticationManager adManager,
            ICfrWebServiceExceptionHandler cfrWebServiceExceptionHandler, IDSLoggerManager loggerManager)
        {
            m_cfrRequestFactory = cfrRequestFactory;
            m_cfrConfiguration = cfrConfiguration;
            m_loggerManager = loggerManager;
            m_cfrWebServiceExceptionHandler = cfrWebServiceExceptionHandler;
            m_creator = creator;
            m_adManager = adManager;
        }

        /// <summary>
        /// The request is built before any proxy is created, so no connection is opened for a
        /// method that yields no request. On success the performer's response is returned as is.
        /// </summary>
        protected CfrWebserviceResponse SendRequest<TProxy>(string methodName, Func<TProxy> proxyCreator,
            Func<TProxy, string, CfrWebserviceResponse> requestPerformer)
            where TProxy : class, IDisposable
        {
            string request = string.Empty;
            CfrWebserviceResponse requestCreationResult = TryCreateRequest(() => m_cfrRequestFactory.CreateParameterlessRequestByMethodName(methodName), out request,
                string.Format(Languages.Translator.Translate(MethodResultMessagesRegistry.DataRetrieveOperationText), methodName));
            // Empty is the success marker from TryCreateRequest. Any other value already carries
            // the failure status and message, so it is logged and handed back unchanged.
            if (requestCreationResult != CfrWebserviceResponse.Empty)
            {
                m_loggerManager.LogError(CfxLanguageResourceIds.CfrBaseManager_NoRequestErrorMessageTemplate, methodName);
                return requestCreationResult;
            }
            TProxy clientProxy = default(TProxy);
            try
            {
                if (proxyCreator == null)
                {
                    m_loggerManager.LogError(CfxLanguageResourceIds.CfrBaseManager_NoProxyCreatorDelegateErrorMessageTemplate, methodName);
                    return
                        new CfrWebserviceResponse(WebServiceStatusCode.CannotConnect, string.Format(Languages.Translator.Translate(MethodResultMessagesRegistry.DataRetrieveOperationText), methodName),
                            string.Empty);
                }
                // Created inside the try so that a throwing factory is routed to the exception
                // handler, and so that finally disposes the proxy even when the null-performer
                // check returns early.
                clientProxy = proxyCreator();
                if (requestPerformer == null)
                {
                    m_loggerManager.LogError(CfxLanguageResourceIds.CfrBaseManager_NoRequestPerformerDelegateErrorMessageTemplate, methodName);
                    return
                        new CfrWebserviceResponse(WebServiceStatusCode.CannotConnect, string.Format(Languages.Translator.Translate(MethodResultMessagesRegistry.DataRetrieveOperationText), methodName),
                            string.Empty);
                }
                return requestPerformer(clientProxy, request);
            }
            catch (Exception e)
            {
                // Exceptions from proxy creation or from the call itself become the handler's
                // response instead of propagating to the caller.
                return m_cfrWebServiceExceptionHandler.HandleDataRetrieveException(e);
            }
            finally
            {
                // For this class-constrained type, default(TProxy) is null, so nothing is disposed
                // when creation was skipped or threw.
                if (clientProxy != null)
                {
                    clientProxy.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns CfrWebserviceResponse.Empty with the built text in request on success, and
        /// otherwise a CannotConnect response. For example, a creator returning "  " yields
        /// CannotConnect with errorMessage.
        /// </summary>
        protected CfrWebserviceResponse TryCreateRequest(Func<string> requestCreator, out string request, string errorMessage)
        {
            // The out parameter must be assigned on every path, including when the creator is null
            // or throws.
            request = string.Empty;
            try
            {
                if (requestCreator == null)
                {
                    return new CfrWebserviceResponse(WebServiceStatusCode.CannotConnect, errorMessage, string.Empty);
                }
                request = requestCreator();
                // Whitespace-only text is rejected along with null and empty text.
                if (string.IsNullOrWhiteSpace(request))
                {
                    return new CfrWebserviceResponse(WebServiceStatusCode.CannotConnect, errorMessage, string.Empty);
                }
                return CfrWebserviceResponse.Empty;
            }
            catch (Exception e)
            {
                // This response is built from the exception alone, so errorMessage is not used on
                // this path.
                return
                    new CfrWebserviceResponse(e, WebServiceStatusCode.CannotConnect);
            }
        }
    }
}
