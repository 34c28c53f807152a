/*
 * Sends a firmware update report over REST in two calls: first it fetches an authorization token
 * for the configured application id, then it posts the report, serialized to JSON bytes, with that
 * token in the request path. Both calls go through ExecuteAsync, which takes a new client from the
 * injected factory and wraps the outcome with the response factory. The public method returns a
 * translated message for a null report, a missing id or an unusable token. After an upload it
 * returns the response's message when the upload fails and null when it succeeds. Dispose disposes
 * the message window provider and drops the other references.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Core.Lib.Localization;
using Core.Fb14Reporting.Interfaces;
using Core.Fb14Reporting.Model;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Providers.Rest;
using RestSharp;
using Unity;
using Newtonsoft.Json;
using LanguageResource = Core.Resource.Language.Resources;

namespace Core.Fb14Reporting
{
    internal class Fb14ReportingRestConnector : IFb14ReportingRestConnector, IDisposable
    {
        private IRestClientFactory restClientFactory;
        private IFb14ReportingRestRequestFactory azureRestRequestFactory;

        /// <summary>
        /// Once set, later Dispose calls return at once.
        /// </summary>
        private bool disposed = false;
        private LocalizationProvider localizationProvider;

        private Lib.Interface.IMessageWindowProvider messageWindowProvider;
        private IRestResponseFactory restResponseFactory;
        private IConfigurationSettingsProvider settingsProvider;

        /// <summary>
        /// Unity supplies the client factory from its named registration
        /// "Fb14ReportingRestClientFactory". No argument is checked for null here.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public Fb14ReportingRestConnector(
            Lib.Interface.IMessageWindowProvider messageWindowProvider,
            LocalizationProvider localizationProvider,
            IFb14ReportingRestRequestFactory azureRestRequestFactory,
            [Unity.Dependency( "Fb14ReportingRestClientFactory" )] IRestClientFactory restClientFactory,
            IRestResponseFactory restResponseFactory,
            IConfigurationSettingsProvider settingsProvider )
        {
            this.localizationProvider = localizationProvider;
            this.restClientFactory = restClientFactory;
            this.azureRestRequestFactory = azureRestRequestFactory;
            this.messageWindowProvider = messageWindowProvider;
            this.restResponseFactory = restResponseFactory;
            this.settingsProvider = settingsProvider;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void Dispose()
        {
            Dispose( true );
        }

        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
        [MethodImpl( MethodImplOptions.NoInlining )]
        public async Task<string> SendFirmwareUpdateAsync( FirmwareUpdateReport firmwareUpdateReport, CancellationToken token )
        {
            // A null report returns the "communication waiting" translation instead of throwing.
            if( firmwareUpdateReport == null )
                return localizationProvider.GetTranslation( LanguageResource.AzureUpdateCommunicationWaiting );

            // An empty or missing application id stops the method before any network call is made.
            string applicationId = settingsProvider[ AppKeys.AZURE_REQUEST_APPLICATIONID ];
            if( string.IsNullOrEmpty( applicationId ) )
                return localizationProvider.GetTranslation( LanguageResource.AzureUpdateInvalidConfiguration );

            var restResponseTokenHeader = await GetAuthorizationTokenAsync( applicationId, token );
            // The order of these checks matters. CanContinue rejects a null response or a
            // cancelled token before Data is read. A response that is Ok but lacks a non-empty
            // "authorizationToken" entry is reported as an invalid configuration, and so is a
            // cancellation.
            if( !CanContinue( restResponseTokenHeader, token )
                || restResponseTokenHeader.Data == null
                || !restResponseTokenHeader.Data.ContainsKey( "authorizationToken" )
                || string.IsNullOrEmpty( restResponseTokenHeader.Data[ "authorizationToken" ] ) )
                return localizationProvider.GetTranslation( LanguageResource.AzureUpdateInvalidConfiguration );

            var fileBytes = SerializeToBytes( firmwareUpdateReport );

            var azureAuthorizationHeader = restResponseTokenHeader.Data[ "authorizationToken" ];
            // The token from the first call is passed into the second call's path, so the two
            // requests must run in this order.
            var resp = await SendFirmwareUpdateAsync( fileBytes, applicationId, azureAuthorizationHeader, token );

            // The result is null when the upload response is Ok; otherwise it is that response's
            // message.
            return GetErrorMessage( resp );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        protected internal async Task<EncodedRestResponse<Dictionary<string, string>>> GetAuthorizationTokenAsync( string applicationId,
            CancellationToken token )
        {
            // The id is appended with no separator: id "A1" gives the path
            // "partner/launchM2MSessionA1". The configured authorization setting is passed as the
            // third argument.
            RestRequest request = azureRestRequestFactory.CreateRequest( Method.Get, "partner/launchM2MSession" + applicationId,
                settingsProvider[ AppKeys.AZURE_REQUEST_AUTHORIZATIONTOKEN ] );
            return await ExecuteAsync<Dictionary<string, string>>( request, token );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        protected internal async Task<EncodedRestResponse<Dictionary<string, string>>> SendFirmwareUpdateAsync(
            byte[] fileBytes,
            string applicationId,
            string authorizationToken,
            CancellationToken token )
        {
            // With id "A1" and token "T9" the path is "partner/upgradeFirmwareA1/T9". The body
            // carries the report bytes under the file name "Report.zip".
            RestRequest request = azureRestRequestFactory.CreateRequest( Method.Post,
                "partner/upgradeFirmware" + applicationId + "/" + authorizationToken,
                settingsProvider[ AppKeys.AZURE_REQUEST_AUTHORIZATIONTOKEN ], fileBytes,
                "Report.zip" );
            return await ExecuteAsync<Dictionary<string, string>>( request, token );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        protected virtual void Dispose( bool disposing )
        {
            if( disposed )
                return;

            if( disposing )
            {
                // Of the held dependencies, only the message window provider is disposed; the
                // others are just set to null.
                if( messageWindowProvider != null )
                {
                    messageWindowProvider.Dispose();
                    messageWindowProvider = null;
                }

                settingsProvider        = null;
                localizationProvider    = null;
                azureRestRequestFactory = null;
                restClientFactory       = null;
                restResponseFactory     = null;
            }

            // The flag is set even when disposing is false, so managed cleanup is never attempted
            // later.
            disposed = true;
        }

        #region Private Methods

        [MethodImpl( MethodImplOptions.NoInlining )]
        private static bool CanContinue<T>(EncodedRestResponse<T> response, CancellationToken token)
        {
            // Cancellation is checked first, so a cancelled token rejects even a valid response.
            if( token.IsCancellationRequested ) return false;
            if( !IsValid( response ) ) return false;
            return true;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private static byte[] SerializeToBytes(object report)
        {
            if( report == null )
                return null;

            try
            {
                // StreamWriter writes UTF-8 without a byte order mark. ToArray runs after the
                // writer has closed the stream, which MemoryStream allows.
                using( var ms = new MemoryStream() )
                {
                    using( var sr = new StreamWriter( ms ) )
                    {
                        var firmwareUpdateReportSerialized = JsonConvert.SerializeObject( report );

                        sr.Write( firmwareUpdateReportSerialized );
                        sr.Flush();
                        ms.Seek( 0, SeekOrigin.Begin );
                    }

                    return ms.ToArray();
                }
            }
            catch
            {
                // Any exception during serialization or writing gives null instead of propagating.
                return null;
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private static bool IsValid<T>(EncodedRestResponse<T> response)
        {
            // Unauthorized and Error are rejected by name, and so is any code other than Ok.
            if( response == null ) return false;
            if( response.Code == RestResponseCode.Unauthorized ) return false;
            if( response.Code == RestResponseCode.Error ) return false;
            return response.Code == RestResponseCode.Ok;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private static string GetErrorMessage(EncodedRestResponse<Dictionary<string, string>> response)
        {
            // Any response that IsValid does not accept as Ok hands back its own Message text.
            if( !IsValid( response ) ) return response.Message;
            return null;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private async Task<EncodedRestResponse<T>> ExecuteAsync<T>(RestRequest request, CancellationToken token)
        {
            // A new client is created for every request and is not kept between calls.
            IRestClient restClient = restClientFactory.Create();
            // With no client from the factory, an empty response is handed back, as for a null
            // response.
            if( restClient == null )
                return restResponseFactory.CreateEmpty<T>();
            RestResponse<T> response = await restClient?.ExecuteAsync<T>( request, token );
            // Both a missing response and a real one become an EncodedRestResponse, so callers
            // only check Code and Message.
            return response == null ? restResponseFactory.CreateEmpty<T>() : restResponseFactory.Create( response );
        }

        #endregion
    }
}
