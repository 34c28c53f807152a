using System.Collections.Generic;

namespace Core.CyvoFen.Client
{
    /// <summary>
    /// Settings of one firmware service client. BasePath stays empty until the caller sets it from
    /// the application settings; no address is built in.
    /// </summary>
    public class ClientConfiguration : IReadableConfiguration
    {
        public string AccessToken { get; set; }

        public IDictionary<string, string> ApiKey { get; set; } = new Dictionary<string, string>();

        public IDictionary<string, string> ApiKeyPrefix { get; set; } = new Dictionary<string, string>();

        public string BasePath { get; set; }

        public string DateTimeFormat { get; set; } = "o";

        public IDictionary<string, string> DefaultHeader { get; set; } = new Dictionary<string, string>();

        public string TempFolderPath { get; set; }

        public string UserAgent { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// A client bound to this configuration, so a changed BasePath or token is used by the
        /// next call.
        /// </summary>
        public ApiClient ApiClient => new ApiClient(this);

        /// <summary>
        /// The key stored for the scheme, preceded by its prefix and a space when one is set;
        /// null when no key is stored.
        /// </summary>
        public string GetApiKeyWithPrefix(string apiKeyIdentifier)
        {
            if (!ApiKey.TryGetValue(apiKeyIdentifier, out var key))
            {
                return null;
            }

            return ApiKeyPrefix.TryGetValue(apiKeyIdentifier, out var prefix) ? prefix + " " + key : key;
        }
    }
}
