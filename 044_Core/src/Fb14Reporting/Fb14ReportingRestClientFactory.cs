/*
 * Builds a RestSharp client aimed at the remote URL read from configuration, routing its requests
 * through a proxy that sends the process's default credentials.
 */
using System.Net;
using Core.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using RestSharp;

namespace Core.Fb14Reporting
{
    internal class Fb14ReportingRestClientFactory : IRestClientFactory
    {
        private readonly IConfigurationSettingsProvider _settingsProvider;

        public Fb14ReportingRestClientFactory(IConfigurationSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
        }

        public IRestClient Create()
        {
            var remoteURI = _settingsProvider[SettingsKeys.RemoteURL];
            // A missing or empty URL yields null instead of a client, so callers must null-check
            // the result of Create.
            if (string.IsNullOrEmpty(remoteURI))
            {
                return null;
            }

            var proxy = new WebProxy
            {
                UseDefaultCredentials = true,
            };

            var options = new RestClientOptions(remoteURI)
            {
                Proxy = proxy,
            };

            return new RestClient(options);
        }
    }
}
