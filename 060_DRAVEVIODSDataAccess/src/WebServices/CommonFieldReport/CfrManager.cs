/*
 * Wraps the common field report web services for callers. Each public method refreshes the shared
 * configuration from the given expression evaluator. It builds an XML request through the request
 * factory where one is needed, opens a proxy for the target endpoint with the caller's email plus
 * the configured security token and client, makes one call, and disposes the proxy.
 * Request-building failures are logged and returned as they are. Exceptions from proxy creation or
 * the call are turned into responses by the exception handler rather than thrown. Saving a field
 * report also resolves each attachment path against the file system, the current project folder
 * and the step's attachments directory before upload.
 */
namespace DRAVEVIO.DS.DataAccess.WebServices.CommonFieldReport
{
    using System;
    using System.Collections.Generic;
    using System.IO.Abstractions;
    using System.Linq;
    using System.Threading;
    using Api.WebServices;
    using Api.WebServices.CommonFieldReport;
    using Autofac;
    using Configuration;
    using DS.MoR.Client;
    using DS.MoR.Client.Api;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using Security.Api.Authentication.ActiveDirectory;
    using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
    using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using WizardEngine.Api.ProjectManagement;

    /// <summary>
    /// Uses inherited fields for configuration, proxy creation, request building, directory
    /// authentication, exception handling and logging, and adds only the services needed to locate
    /// attachment files.
    /// </summary>
    public class CfrManager : BaseCFRManager, ICfrManager
    {
        private readonly IFileSystem m_fileSystem;
        private readonly INavigationService m_navigationService;
        private readonly IProjectPathProvider m_projectPathProvider;
        /// <summary>
        /// Lazy, so the project management service is resolved only when an attachment cannot be
        /// found at the path as given.
        /// </summary>
        private readonly Lazy<IProjectManagementService> m_projectManagement;

        /// <summary>
        /// Passes configuration, proxy creator, request factory, authentication manager, exception
        /// handler and logger to the base class. The base takes the request factory before the
        /// authentication manager, an order that differs from this constructor's parameters.
        /// </summary>
        public CfrManager(
            ICommonFieldReportConfigurationProvider cfrConfiguration,
            CfrWebServiceProxyCreator proxyCreator,
            IAdAuthenticationManager adManager,
            ICFRRequestFactory cfrRequestFactory,
            IFileSystem fileSystem,
            IProjectPathProvider pathProvider,
            Lazy<IProjectManagementService> projectManagement,
            ICfrWebServiceExceptionHandler cfrWebServiceExceptionHandler,
            INavigationService navigationService,
            IDSLoggerManager loggerManager)
            : base(cfrConfiguration, proxyCreator, cfrRequestFactory, adManager, cfrWebServiceExceptionHandler, loggerManager)
        {
            m_navigationService = navigationService;
            m_fileSystem = fileSystem;
            m_projectPathProvider = pathProvider;
            m_projectManagement = projectManagement;
        }

        /// <summary>
        /// Downloads a REST resource through a REST proxy built from the email and the configured
        /// token and client, and passes the cancellation token to the proxy call. Any exception
        /// from creating or using the proxy becomes a CfrRestWebServiceResponse converted from the
        /// handler's result.
        /// </summary>
        public CfrRestWebServiceResponse DownloadRestResource(string email, string restUrl, IExpressionEvaluator evaluator, CancellationToken token)
        {
            IMorRestProxy proxy = null;

            // Refreshed outside the try, so an exception thrown here reaches the caller instead of
            // the exception handler; the same holds in the other methods that refresh first.
            m_cfrConfiguration.UpdateConfiguration(evaluator);

            try
            {
                proxy = m_creator.CreateRestProxy(
                    email,
                    m_cfrConfiguration.SecurityToken,
                    m_cfrConfiguration.Client
                );

                return proxy.DownloadRestResource(restUrl, token);
            }
            catch (Exception e)
            {
                return CfrRestWebServiceResponse.Convert(m_cfrWebServiceExceptionHandler.HandleException(
                    e,
                    "ERROR_CONSTANTS_CFR_DATA_RETRIEVAL_DOWNLOAD_RESOURCE".Translate()
                ));
            }
            finally
            {
                // The proxy stays null if creation threw, so only a proxy that was actually
                // created is disposed.
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
        }

        /// <summary>
        /// Checks the credentials against the directory first. Only on success is the configuration
        /// refreshed and an authentication check sent to the installed base service through the
        /// inherited SendRequest.
        /// </summary>
        public CfrWebserviceResponse HasAccess(string email, string password, IExpressionEvaluator evaluator)
        {
            CfrWebserviceResponse result;
            try
            {
                // A false result returns Forbidden with a translated message and an empty third
                // argument, and skips both the configuration refresh and the remote call.
                if (!m_adManager.Authenticate(email, password))
                {
                    result = new CfrWebserviceResponse(
                        WebServiceStatusCode.Forbidden,
                        "ERROR_CONSTANTS_CFR_DATA_RETRIEVAL_ACCESS_FORBIDDEN"
                        .Translate(),
                        string.Empty
                    );
                    return result;
                }

                m_cfrConfiguration.UpdateConfiguration(evaluator);
            }
            catch (Exception e)
            {
                // Exceptions from authentication or the configuration refresh go through
                // HandleAccessException, not the HandleException used by the other methods.
                result = m_cfrWebServiceExceptionHandler.HandleAccessException(e);
                return result;
            }

            // Outside the try, so exceptions raised here are not caught above. SendRequest
            // receives the method name, a delegate that builds the installed base proxy when
            // invoked, and the call to make on that proxy.
            return SendRequest(
                m_cfrConfiguration.InstalledBase_checkAuthenticationMethodName,
                delegate
                {
                    return m_creator.CreateInstalledBaseXmlProxy(
                            m_cfrConfiguration.InstalledBaseEndpointUri,
                            email,
                            m_cfrConfiguration.SecurityToken,
                            m_cfrConfiguration.Client
                        );
                },
                (proxy, request) => proxy.CheckAuthentication(request)
            );
        }

        /// <summary>
        /// Gets board structure settings for a product name and running number, in this order:
        /// refresh configuration, build request, create proxy, call, dispose.
        /// </summary>
        public CfrWebserviceResponse RetrieveCbsDataByProductNameRunningNo(string email, string productName, string runningNumber, IExpressionEvaluator evaluator)
        {
            m_cfrConfiguration.UpdateConfiguration(evaluator);

            var result = TryCreateRequest(() => m_cfrRequestFactory.CreateCbsRequestByProductNameRunningNo(productName, runningNumber), out string request, "ERROR_CONSTANTS_CFR_DATA_REQUEST_GENERATION".Translate());

            // Any result other than Empty means the request could not be built. The error key is
            // logged and that result is returned without contacting the service.
            if (result != CfrWebserviceResponse.Empty)
            {
                m_loggerManager.LogError("ERROR_CONSTANTS_CFR_DATA_RETRIEVAL");
                return result;
            }

            IMorCommonBoardStructureWebServiceXmlProxy proxy = null;
            try
            {
                proxy = m_creator.CreateCommonBoardStructureXmlProxy(
                    m_cfrConfiguration.BoardStructureEndpointUri,
                    email,
                    m_cfrConfiguration.SecurityToken,
                    m_cfrConfiguration.Client
                );

                return proxy.GetBoardSettings(request);
            }
            catch (Exception e)
            {
                return m_cfrWebServiceExceptionHandler.HandleException(e, "ERROR_CONSTANTS_CFR_DATA_RETRIEVAL".Translate());
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
        }

        /// <summary>
        /// Same flow as the product-name lookup, but the request is built from the drive serial
        /// number alone.
        /// </summary>
        public CfrWebserviceResponse RetrieveCbsDataBySerialNo(string email, string driveSerialNo, IExpressionEvaluator evaluator)
        {
            m_cfrConfiguration.UpdateConfiguration(evaluator);

            var result = TryCreateRequest(() => m_cfrRequestFactory.CreateCbsRequestBySerialNo(driveSerialNo), out string request, "ERROR_CONSTANTS_CFR_DATA_REQUEST_GENERATION".Translate());

            if (result != CfrWebserviceResponse.Empty)
            {
                m_loggerManager.LogError("ERROR_CONSTANTS_CFR_DATA_RETRIEVAL");
                return result;
            }

            IMorCommonBoardStructureWebServiceXmlProxy proxy = null;
            try
            {
                proxy = m_creator.CreateCommonBoardStructureXmlProxy(
                    m_cfrConfiguration.BoardStructureEndpointUri,
                    email,
                    m_cfrConfiguration.SecurityToken,
                    m_cfrConfiguration.Client
                );

                return proxy.GetBoardSettings(request);
            }
            catch (Exception e)
            {
                return m_cfrWebServiceExceptionHandler.HandleException(e, "ERROR_CONSTANTS_CFR_DATA_RETRIEVAL".Translate());
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
        }

        /// <summary>
        /// Installed base lookup by product name and serial running number. A build failure carries
        /// the IB response message, while the log and the handled exceptions use the IB retrieval
        /// key.
        /// </summary>
        public CfrWebserviceResponse RetrieveIbInfo(string email, string productName, string serialRunningNumber, IExpressionEvaluator evaluator)
        {
            m_cfrConfiguration.UpdateConfiguration(evaluator);

            var result = TryCreateRequest(() => m_cfrRequestFactory.CreateInstalledBaseRequest(productName, serialRunningNumber), out string request, "ERROR_CONSTANTS_CFR_IB_RESPONSE".Translate());

            if (result != CfrWebserviceResponse.Empty)
            {
                m_loggerManager.LogError("ERROR_CONSTANTS_CFR_IB_RETRIEVAL");
                return result;
            }

            IMorInstalledBaseWebServiceXmlProxy proxy = null;
            try
            {
                proxy = m_creator.CreateInstalledBaseXmlProxy(
                    m_cfrConfiguration.InstalledBaseEndpointUri,
                    email,
                    m_cfrConfiguration.SecurityToken,
                    m_cfrConfiguration.Client
                );

                return proxy.GetInstalledBaseInfo(request);
            }
            catch (Exception e)
            {
                return m_cfrWebServiceExceptionHandler.HandleException(e, "ERROR_CONSTANTS_CFR_IB_RETRIEVAL".Translate());
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
        }

        /// <summary>
        /// The overload is chosen by argument count: this three-argument form builds the installed
        /// base request from a single drive serial number.
        /// </summary>
        public CfrWebserviceResponse RetrieveIbInfo(string email, string driveSerialNo, IExpressionEvaluator evaluator)
        {
            m_cfrConfiguration.UpdateConfiguration(evaluator);

            string request = string.Empty;
            var result = TryCreateRequest(() => m_cfrRequestFactory.CreateInstalledBaseRequestBySerialNo(driveSerialNo), out request, "ERROR_CONSTANTS_CFR_IB_RESPONSE".Translate());

            if (result != CfrWebserviceResponse.Empty)
            {
                m_loggerManager.LogError("ERROR_CONSTANTS_CFR_IB_RETRIEVAL");
                return result;
            }

            IMorInstalledBaseWebServiceXmlProxy proxy = null;
            try
            {
                proxy = m_creator.CreateInstalledBaseXmlProxy(
                    m_cfrConfiguration.InstalledBaseEndpointUri,
                    email,
                    m_cfrConfiguration.SecurityToken,
                    m_cfrConfiguration.Client
                );

                return proxy.GetInstalledBaseInfo(request);
            }
            catch (Exception e)
            {
                return m_cfrWebServiceExceptionHandler.HandleException(e, "ERROR_CONSTANTS_CFR_IB_RETRIEVAL".Translate());
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds the field report request from the current navigation step's configuration, which
        /// is null when there is no current step, and the factory fills the attachment list by
        /// reference. Every attachment must exist on disk after resolution; otherwise NotFound is
        /// returned before any proxy is created.
        /// </summary>
        public CfrWebserviceResponse SaveFieldReport(string email, bool logRequest, IExpressionEvaluator evaluator)
        {
            m_cfrConfiguration.UpdateConfiguration(evaluator);

            var attachementsPath = new List<string>();

            var result = TryCreateRequest(() => m_cfrRequestFactory.CreateCFRRequestWithTemplate(m_navigationService.CurrentStep?.Configuration, m_cfrConfiguration.FieldReport_saveFieldReportMethodName, ref attachementsPath), out string request, "ERROR_CONSTANTS_CFR_DATA_REQUEST_GENERATION".Translate());

            if (result != CfrWebserviceResponse.Empty)
            {
                m_loggerManager.LogError("ERROR_CONSTANTS_CFR_DATA_RETRIEVAL");
                return result;
            }

            // Replaces the list with a new one of the same length and order, holding one resolved
            // path per entry.
            attachementsPath = ResolveAttachmentPaths(attachementsPath);

            foreach (var attPath in attachementsPath)
            {
                // Stops at the first missing file, so a report with two missing attachments names
                // only the first one.
                if (!m_fileSystem.File.Exists(attPath))
                {
                    m_loggerManager.LogError("ERROR_CONSTANTS_CFR_SAVE_FIR_ATT_NOT_EXISTING", new object[] { attPath });
                    return new CfrWebserviceResponse(
                        WebServiceStatusCode.NotFound,
                        string.Format("ERROR_CONSTANTS_CFR_SAVE_FIR_ATT_NOT_EXISTING".Translate(), attPath),
                        string.Empty
                    );
                }
            }

            // Logging of the request is opt-in through logRequest.
            if (logRequest)
            {
                m_loggerManager.LogInformation(string.Format("ERROR_CONSTANTS_CFR_SAVE_FIELD_REPORT", request));
            }

            IMorFieldReportWebServiceXmlProxy proxy = null;
            try
            {
                // Select is deferred, so the attachment objects are built only at ToList in the
                // proxy call below. That call runs inside the try, so a constructor exception is
                // handled like a service error.
                var attachments = attachementsPath.Select(q => new MorFieldReportAttachement(q));

                proxy = m_creator.CreateFieldReportXmlProxy(
                    m_cfrConfiguration.FieldReportEndpointUri,
                    email,
                    m_cfrConfiguration.SecurityToken,
                    m_cfrConfiguration.Client
                );

                result = proxy.SaveFieldReport(request, attachments.ToList());
            }
            catch (Exception e)
            {
                result = m_cfrWebServiceExceptionHandler.HandleException(e, "ERROR_CONSTANTS_CFR_SAVE_FIELD_REPORT_RESPONSE_ERROR".Translate());
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }

            // Holds either the service response or the handled exception's response.
            return result;
        }

        /// <summary>
        /// Tries three locations in order and returns the first file that exists: the path as
        /// given, the path joined to the current project location, then the current step's and
        /// project's attachments directory joined with just the file name. For example, sub/a.png
        /// is tried as sub/a.png, then under the project folder as sub/a.png, then as a.png in the
        /// attachments directory. If none exist, the input is returned unchanged, and
        /// SaveFieldReport then reports it as missing.
        /// </summary>
        private string ResolveAttachmentPath(string path)
        {
            if (m_fileSystem.File.Exists(path))
            {
                return path;
            }

            string project = m_projectManagement.Value.CurrentProject.Location;
            // Path.Combine returns the second argument when it is rooted, so an absolute path is
            // simply checked again here.
            var finalpath = m_fileSystem.Path.Combine(project, path);
            if (m_fileSystem.File.Exists(finalpath))
            {
                return finalpath;
            }

            string basePath = m_projectPathProvider.GetPackageAttachmentsDirectoryPath(m_navigationService.CurrentStep?.Configuration, m_projectManagement.Value.CurrentProject);
            // Only the file name is kept, so any folders in the original path are dropped for this
            // last lookup.
            var attachmentPath = m_fileSystem.Path.Combine(basePath, m_fileSystem.Path.GetFileName(path));
            if (m_fileSystem.File.Exists(attachmentPath))
            {
                return attachmentPath;
            }

            return path;
        }

        /// <summary>
        /// ToList runs every resolution here, at once, so the existence checks happen before the
        /// caller iterates.
        /// </summary>
        private List<string> ResolveAttachmentPaths(List<string> paths)
        {
            return paths.Select(q => ResolveAttachmentPath(q)).ToList();
        }
    }
}
