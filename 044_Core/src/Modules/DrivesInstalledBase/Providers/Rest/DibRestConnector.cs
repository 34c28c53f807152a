/*
 * Talks to the DIB backend over REST. It reads a drive's record, components, service events and
 * parameter backups, downloads a template file, and sends component updates, parameter backups and
 * service events. Each request method builds its parameters through the request factory with the
 * current authentication code, creates a new REST client for the configured server URL, and turns
 * the raw result into an EncodedRestResponse. Public operations wrap a request in
 * CallServiceWithAuthorizationAsync, which repeats it after a completed login or a retry the user
 * approves, and then pass the response to IsValid, which decides success and shows WPF message
 * boxes. The authentication code is static, so all instances share it, and each request builder
 * reads it at call time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.PreSendingWizard;
using Core.Utils;
using Drive = DRAVEVIO.Drives.DriveBase.Drive;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    /// <summary>
    /// Provides connection with DIB backend server via REST API.
    /// </summary>
    internal partial class DibRestConnector : IDibRestConnector, IDisposable
    {
        /// <summary>
        /// Static, so one code is shared by all connector instances; null or empty means no login
        /// has stored a code yet. InitializeAuthenticationCode, ShowPreSendingWizard and
        /// CanContinueAsync write it, and it is read each time a request's parameters are built, so
        /// a retry after login picks up the new value.
        /// </summary>
        private static string _authenticationCode = null;

        private readonly IDibAuthenticationProvider _authenticationProvider;
        private readonly IRestClientFactory _clientFactory;
        private readonly IDibRestRequestFactory _dibRequestFactory;
        private readonly IRestResponseFactory _responseFactory;
        /// <summary>
        /// Supplies the versions read by GetSvcVersion and GetVersion, and the Minimum that
        /// IsBrowserAcceptable compares them against.
        /// </summary>
        private readonly IInternetExplorerVersionProvider _ieVersion;
        private readonly bool _isInitialized = false;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IMessageWindowProvider _messageWindowProvider;
        private readonly IPreSendingWindowProvider _preSendingWindowProvider;
        private readonly IDibSettingsProvider _settingsProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DibRestConnector"/> class.
        /// </summary>
        /// <param name="dibAuthenticationProvider">The dib authentication provider.</param>
        /// <param name="settingsProvider">The settings provider.</param>
        /// <param name="messageWindowProvider">The message window provider.</param>
        /// <param name="localizationProvider">The localization provider.</param>
        /// <param name="dibRestRequestFactory">The dib rest request factory.</param>
        /// <param name="dibRestClientFactory">The dib rest client factory.</param>
        /// <param name="dibRestResponseFactory">The dib rest response factory.</param>
        /// <param name="internetExplorerVersionProvider">The internet explorer version provider.</param>
        /// <param name="preSendingWindowProvider">The pre sending window provider.</param>
        public DibRestConnector(IDibAuthenticationProvider dibAuthenticationProvider,
            IDibSettingsProvider settingsProvider,
            IMessageWindowProvider messageWindowProvider,
            ILocalizationProvider localizationProvider,
            IDibRestRequestFactory dibRestRequestFactory,
            IRestClientFactory dibRestClientFactory,
            IRestResponseFactory dibRestResponseFactory,
            IInternetExplorerVersionProvider internetExplorerVersionProvider,
            IPreSendingWindowProvider preSendingWindowProvider)
        {
            // The constructor only stores its dependencies, so nothing reaches the server or shows
            // a dialog until a method is called.
            _authenticationProvider = dibAuthenticationProvider;
            _clientFactory = dibRestClientFactory;
            _dibRequestFactory = dibRestRequestFactory;
            _responseFactory = dibRestResponseFactory;
            _ieVersion = internetExplorerVersionProvider;
            _localizationProvider = localizationProvider;
            _messageWindowProvider = messageWindowProvider;
            _settingsProvider = settingsProvider;
            _preSendingWindowProvider = preSendingWindowProvider;
        }

        /// <inheritdoc/>
        public string BuildErrorMessage(List<Result> results)
        {
            if (results == null)
            {
                // A null list yields the translated generic error instead of an empty string, so
                // the caller still gets text to show.
                return _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.GenericError));
            }
            
            // Results that carry the no-duplicates code, compared ignoring case, are not treated
            // as errors. If every result has that code, or the list is empty, Any is false and an
            // empty string is returned to mean there is nothing to report.
            bool showErrorMessage = results.Any(x => !string.Equals(x.MessageCode, Properties.Settings.Default.NoComponentDuplicatesCode, StringComparison.OrdinalIgnoreCase));
            if (!showErrorMessage)
            {
                return string.Empty;
            }

            // Example: codes [duplicates, X with Description "Bad"] give "Bad" followed by
            // Environment.NewLine, because AppendLine ends each kept description with a line
            // break.
            StringBuilder sb = new StringBuilder();
            foreach (Result result in results)
            {
                if (!string.Equals(result.MessageCode, Properties.Settings.Default.NoComponentDuplicatesCode, StringComparison.OrdinalIgnoreCase))
                {
                    sb.AppendLine(result.Description);
                }
            }

            return sb.ToString();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            this.Dispose(true);
        }
        
        /// <inheritdoc/>
        public bool InitializeAuthenticationCode()
        {
            // Both texts are looked up even when a code is already stored and they go unused.
            string message = _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.SendingFailedMessageReason));
            string title = _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.SendingFailedMessageTitle));

            // A stored code is reused without prompting. Only when none is present does the login
            // dialog appear, and a cancelled login shows the sending-failed box and returns false
            // with the code still empty.
            if (string.IsNullOrEmpty(_authenticationCode))
            {
                if (_authenticationProvider.ShowDialog())
                {
                    _authenticationCode = _authenticationProvider.Code;
                    return true;
                }

                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public bool IsBrowserAcceptable()
        {
            var iwrAgentVersion = _ieVersion.GetSvcVersion();
            // CompareTo returns -1 when the agent version is lower, so "!= -1" means the version
            // is equal or higher. At or above the provider's Minimum the browser is accepted
            // with no dialog.
            var isVersionAtLeastRuntimeWorkaround = iwrAgentVersion.CompareTo(_ieVersion.Minimum) != -1;
            if (isVersionAtLeastRuntimeWorkaround)
            {
                return true;
            }

            var isVersionAtLeastGracePeriod = iwrAgentVersion.CompareTo(_ieVersion.Minimum) != -1;
            // The grace threshold is the same Minimum, so below it the version from GetVersion is
            // shown, and false is returned after the dialog.
            if (!isVersionAtLeastGracePeriod)
            {
                iwrAgentVersion = _ieVersion.GetVersion();
            }

            // Reached only when the version is below Minimum. The box shows the version read from
            // GetVersion and the reporting URI from settings, passed as the first and second
            // format arguments.
            var title = _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.SendingFailedMessageTitle));
            var message = string.Format(_localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.ReportedVersion)), iwrAgentVersion.ToString(), Core.Properties.Settings.Default.IwrAgentLocalApiReportingUri);
            _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
            return false;
        }

        /// <inheritdoc/>
        public async Task<DIBDriveStructure> ReadDriveParametersAsync(string driveSerialNumber, CancellationToken token)
        {
            // Only this first request runs inside the login-and-retry loop, so an expired code is
            // renewed here and the later requests run with the new code. If the drive cannot be
            // read, IsValid has already shown its message, and null is returned.
            var response = await this.CallServiceWithAuthorizationAsync(() => this.GetDriveAsync(driveSerialNumber, ObjectFactory.DIBUserProfile, token));
            if (!this.IsValid(response))
            {
                return null;
            }

            var drive = new DIBDriveStructure(response.Data);

            // Get the components
            var errorMessage = string.Empty;
            // The component, service event and backup requests run one after another without the
            // retry wrapper. A failed component response shows IsValid's dialog, and its Message
            // seeds errorMessage, which AddComponent can extend through ref as each component is
            // added.
            var componentsResponse = await this.GetDriveComponentsListAsync(driveSerialNumber, ObjectFactory.DIBUserProfile, token);
            if (!this.IsValid(componentsResponse))
            {
                errorMessage = componentsResponse.Message;
            }

            if (componentsResponse?.Data != null)
            {
                foreach (var comp in componentsResponse.Data)
                {
                    drive.AddComponent(comp, ref errorMessage);
                }
            }

            // All component problems are gathered into one box instead of one box per component.
            // The title is the resource string read directly, not through the localization
            // provider.
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                _messageWindowProvider.ShowDialog(errorMessage, Properties.Resources.LoadComponents, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Missing service events or backups are skipped without a message, so the returned
            // drive may hold only part of the data.
            var serviceEventResponse = await this.GetDriveComposerServiceEventsAsync(driveSerialNumber, ObjectFactory.DIBUserProfile, token);
            if (serviceEventResponse?.Data != null)
            {
                drive.AddServiceEvents(serviceEventResponse.Data);
            }

            var parameterBackupResponse = await this.GetParameterBackupVersionsAsync(driveSerialNumber, ObjectFactory.DIBUserProfile, token);
            if (parameterBackupResponse?.Data != null)
            {
                drive.AddParameterPackages(parameterBackupResponse.Data);
            }
            
            return drive;
        }

        /// <inheritdoc/>
        public async Task<Stream> ReadTemplateFileAsync(CancellationToken token)
        {
            // Returns null after IsValid's dialog when the download fails; otherwise the caller
            // receives the response stream.
            var response = await this.CallServiceWithAuthorizationAsync(() => this.GetTemplateFileAsync(ObjectFactory.DIBUserProfile, token));
            if (!this.IsValid(response))
            {
                return null;
            }

            return response.Data;
        }

        /// <inheritdoc/>
        public async Task<List<Result>> SendComponentUpdateAsync(MaintainedComponent component, string serialNumber, CancellationToken token)
        {
            // Passing false keeps the error dialogs visible. On failure null is returned, while a
            // list carries the server's results, which BuildErrorMessage can turn into text.
            var response = await this.CallServiceWithAuthorizationAsync(() => this.ReportMaintainedComponentAsync(component, serialNumber, ObjectFactory.DIBUserProfile, token));
            if (!this.IsValid(response, false))
            {
                return null;
            }

            return response.Data;
        }
        
        /// <inheritdoc/>
        public async Task<List<Result>> SendParameterBackupAsync(PackageDetails package, string serialNumber, CancellationToken token)
        {
            var response = await this.CallServiceWithAuthorizationAsync(() => this.SendParameterBackupAsync(package, serialNumber, ObjectFactory.DIBUserProfile, token));
            if (!this.IsValid(response, false))
            {
                return null;
            }

            return response.Data;
        }

        /// <inheritdoc/>
        public async Task<List<Result>> SendServiceEventAsync(DriveComposerServiceEvent serviceEvent, CancellationToken token)
        {
            // The SendParameterBackupAsync overload that takes a DriveComposerServiceEvent builds
            // service-event parameters, so this call sends the event itself, not a backup.
            var response = await this.CallServiceWithAuthorizationAsync(() => this.SendParameterBackupAsync(serviceEvent, ObjectFactory.DIBUserProfile, token));
            if (!this.IsValid(response, false))
            {
                return null;
            }

            return response.Data;
        }

        /// <inheritdoc/>
        public bool ShowPreSendingWizard(bool showGdpr, bool fileRemovalWarningShown = false)
        {
            // The failure texts are prepared first but are used only when the wizard returns No.
            var message = _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.SendingFailedMessageReason));
            var title = _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.SendingFailedMessageTitle));

            var wizardResult = _preSendingWindowProvider.ShowDialog(fileRemovalWarningShown, showGdpr);
            // ShowDialog is modal, so the wizard window is closed whatever result it returns,
            // before the result is examined.

            if (wizardResult == MessageBoxResult.Yes)
            {
                // On Yes the wizard's authorization code goes into the shared static field, so the
                // next requests use it without a separate login dialog.
                _authenticationCode = _preSendingWindowProvider.AuthorizationCode;
                return true;
            }

            if (wizardResult == MessageBoxResult.No)
            {
                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Any other result, such as Cancel or None, returns false without a message.
            return false;
        }
        
        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<T>> CallServiceWithAuthorizationAsync<T>(Func<Task<EncodedRestResponse<T>>> serviceCall)
        {
            // The loop has no retry limit and runs again for as long as the user completes the
            // login dialog or answers Yes to the service-unavailable prompt. Because serviceCall
            // is a lambda that builds its request when invoked, each pass reads the current
            // _authenticationCode. Example: the first call returns Unauthorized, the user logs in,
            // and the code is replaced. If the second call returns Ok, the loop ends and that
            // response is returned.
            bool repeat;
            EncodedRestResponse<T> response;
            do
            {
                response = await serviceCall();
                // CanContinueAsync returns defaultResult when the call should be repeated and
                // default(TResult) otherwise, so passing true as defaultResult repeats the call
                // only on those paths. With bool, default(TResult) is false.
                repeat = await this.CanContinueAsync(response, true, CancellationToken.None);
            }
            while (repeat);

            return response;
        }

        /// <inheritdoc/>
        protected internal async Task<TResult> CanContinueAsync<T, TResult>(EncodedRestResponse<T> response, TResult defaultResult, CancellationToken token)
        {
            // Example with defaultResult set to true: Unauthorized followed by a completed login
            // returns true. Unauthorized followed by a cancelled login falls through to false and
            // leaves the old code in place.
            if (response.Code == RestResponseCode.Unauthorized)
            {
                if (_authenticationProvider.ShowDialog())
                {
                    _authenticationCode = _authenticationProvider.Code;
                    return defaultResult;
                }
            }
            else if (response.Code == RestResponseCode.ServiceUnavailable)
            {
                // A Yes/No prompt lets the user decide whether to send the same request again; No
                // falls through to default(TResult).
                var dialogResult = _messageWindowProvider.ShowDialog(
                    _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.ServiceUnavailableTryAgain)),
                    _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.ServiceUnavailable)),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
                if (dialogResult == MessageBoxResult.Yes)
                {
                    return defaultResult;
                }
            }

            // Any other code, including Ok and Error, also ends here, so the loop stops and the
            // caller judges the response itself.
            return default(TResult);
        }

        /// <inheritdoc/>
        protected internal string GetCountryCode()
        {
            // Only the China server location gets the white-list region code from settings; every
            // other location gets an empty string.
            if (_settingsProvider.DibServerLocation == RegionDib.China)
            {
                return Core.Properties.Settings.Default.WhiteListRegionCode;
            }

            return string.Empty;
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<Drive>> GetDriveAsync(string driveSerialNumber, DIBuserProfile userProfile, CancellationToken token)
        {
            // Each request method follows the same steps. The parameters carry the current static
            // code, a new REST client is created for the server URL with a trailing slash added,
            // and the response factory builds the typed response from the tuple's first item and
            // the Content of its second item.
            var restParameters = _dibRequestFactory.CreateDriveRestParameters(_authenticationCode, driveSerialNumber, userProfile);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<Drive>(result.Item1, result.Item2.Content);
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<List<Component>>> GetDriveComponentsListAsync(string driveSerialNumber, DIBuserProfile userProfile, CancellationToken token)
        {
            var restParameters = _dibRequestFactory.CreateDriveComponentListRestParameters(_authenticationCode, driveSerialNumber, userProfile);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<List<Component>>(result.Item1, result.Item2.Content);
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<List<DriveComposerServiceEvent>>> GetDriveComposerServiceEventsAsync(string driveSerialNumber, DIBuserProfile userProfile, CancellationToken token)
        {
            // Same sequence as GetDriveAsync; only the request parameters and the response type
            // differ.
            var restParameters = _dibRequestFactory.CreateDriveComposerServiceEventsRestParameters(_authenticationCode, driveSerialNumber, userProfile);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<System.Collections.Generic.List<DriveComposerServiceEvent>>(result.Item1, result.Item2.Content);
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<List<PackageDetails>>> GetParameterBackupVersionsAsync(string driveSerialNumber, DIBuserProfile userProfile, CancellationToken token)
        {
            var restParameters = _dibRequestFactory.CreateParameterBackupVersionsRestParameters(_authenticationCode, driveSerialNumber, userProfile);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<System.Collections.Generic.List<PackageDetails>>(result.Item1, result.Item2.Content);
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<Stream>> GetTemplateFileAsync(DIBuserProfile userProfile, CancellationToken token)
        {
            // The template request needs no serial number, only the code and the user profile.
            var restParameters = _dibRequestFactory.CreateTemplateFileRestParameters(_authenticationCode, userProfile);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<System.IO.Stream>(result.Item1, result.Item2.Content);
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<DIBuserProfile>> GetUserProfileAsync(CancellationToken token)
        {
            // The user profile request carries only the authentication code.
            var restParameters = _dibRequestFactory.CreateUserProfileRestParameters(_authenticationCode);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<DIBuserProfile>(result.Item1, result.Item2.Content);
        }

        /// <inheritdoc/>
        protected internal bool IsValid<T>(EncodedRestResponse<T> response, bool suppressErrorMessage = false)
        {
            // Both texts are built before any check, so the connection message can serve the null
            // case and the Error case with an empty message.
            var title = _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.SendingFailedMessageTitle));
            var message = string.Format(_localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.PreSendingConnectionErrorMessage)),
                Core.Properties.Settings.Default.IwrAgentLocalApiReportingUri);

            // A null response is treated as a lost connection.
            if (response == null)
            {
                if (suppressErrorMessage)
                {
                    return false;
                }

                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Unauthorized shows the sending-failed box even when suppressErrorMessage is true;
            // the suppress flag does not cover this case.
            if (response.Code == RestResponseCode.Unauthorized)
            {
                message = _localizationProvider.GetTranslation(PropertyUtils.GetPropertyName(() => Properties.Resources.SendingFailedMessageReason));
                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // For Error the server's own Message is preferred, and the generic connection text is
            // used only when that Message is null or empty.
            if (response.Code == RestResponseCode.Error)
            {
                if (suppressErrorMessage)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(response.Message))
                {
                    _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    _messageWindowProvider.ShowDialog(response.Message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                return false;
            }

            // Any remaining code is valid only when it is Ok. For example, ServiceUnavailable,
            // which reaches this point after the user declined a retry, returns false with no
            // dialog.
            return response.Code == RestResponseCode.Ok;
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<List<Result>>> PostAsync(object data, string resource, CancellationToken token)
        {
            // Sends any data object as a POST to the named resource and reads the reply as a
            // result list.
            var restParameters = _dibRequestFactory.CreatePostRestParameters(_authenticationCode, data, resource);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<System.Collections.Generic.List<Result>>(result.Item1, result.Item2.Content);
        }

        /// <inheritdoc/>
        protected internal List<Result> ProcessResults(EncodedRestResponse<List<Result>> response)
        {
            // Error dialogs are suppressed here, except the Unauthorized box. A failure becomes a
            // single Result holding the response Message under the DIB error code, so callers get
            // a list instead of null.
            if (!this.IsValid(response, true))
            {
                return new List<Result>()
                {
                    new Result() { Description = response.Message, MessageCode = Core.Properties.Settings.Default.DibErrorCode }
                };
            }

            return response.Data;
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<List<Result>>> ReportMaintainedComponentAsync(MaintainedComponent component, string serialNumber, DIBuserProfile userProfile, CancellationToken token)
        {
            // Builds the component-update request from the maintained component, the drive serial
            // number and the user profile.
            var restParameters = _dibRequestFactory.CreateUpdateComponentsRestParameters(_authenticationCode, component, serialNumber, userProfile);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<System.Collections.Generic.List<Result>>(result.Item1, result.Item2.Content);
        }

        /// <inheritdoc/>
        protected internal async Task<EncodedRestResponse<List<Result>>> SendParameterBackupAsync(DriveComposerServiceEvent serviceEvent, DIBuserProfile userProfile, CancellationToken token)
        {
            var restParameters = _dibRequestFactory.CreateServiceEventRestParameters(_authenticationCode, serviceEvent, userProfile);
            var restClient = _clientFactory.CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{Core.Properties.Settings.Default.DibServerUrlRest}/"));

            var result = await restClient.CallService(restParameters, token);
            return _responseFactory.Create<System.Collections.Generic.List<Result>>(result.Item1, result.Item2.Content);
        }
    }
}
