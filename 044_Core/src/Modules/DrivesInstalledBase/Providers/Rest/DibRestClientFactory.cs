namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
	using System;
	using System.Net;
	using Core.Modules.DrivesInstalledBase.Interfaces;
	using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
	using RestSharp;

	/// <summary>
	/// Factory for RestClient instances
	/// </summary>
	internal class DibRestClientFactory : IRestClientFactory
	{
		/// <summary>
		/// The settings used for creating client
		/// </summary>
		private readonly IDibSettingsProvider settings;

		/// <summary>
		/// Initializes a new instance of the <see cref="DibRestClientFactory" /> class.
		/// </summary>
		/// <param name="settingsProvider">The <see cref="IDibSettingsProvider" /></param>
		public DibRestClientFactory(IDibSettingsProvider settingsProvider)
		{
			this.settings = settingsProvider;
		}

		/// <summary>
		/// Creates <see cref="IRestClient" /> instance
		/// </summary>
		/// <returns>The <see cref="IRestClient" /></returns>
		public IRestClient Create()
		{
			// A missing or blank URL gives a null client, so callers must check for null before
			// use.
			string serviceUrl = settings[SettingsConstants.KeyRestServiceUrl];
			if (string.IsNullOrWhiteSpace(serviceUrl))
			{
				return null;
			}

			IWebProxy systemProxy = WebRequest.GetSystemWebProxy();

			var options = new RestClientOptions(serviceUrl)
			{
					Proxy = this.GetProxySettings(serviceUrl, systemProxy)
			};

			return new RestClient(options);
		}

		/// <summary>
		/// Creates proxy server settings
		/// </summary>
		/// <param name="serviceUrl">The REST service URL</param>
		/// <param name="systemProxy">The System proxy</param>
		/// <returns>The <see cref="WebProxy" /></returns>
		protected internal WebProxy GetProxySettings(string serviceUrl, IWebProxy systemProxy)
		{
			// Throws UriFormatException if the configured URL is not absolute; a non-blank check
			// alone does not prevent this.
			var uri = new Uri(serviceUrl);

			Uri proxyUri = systemProxy.GetProxy(uri);

			// GetProxy returns the target itself when the system proxy is bypassed for it; that
			// case uses an address-less WebProxy with default credentials.
			if (string.Equals(uri.AbsoluteUri, proxyUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
			{
				var webProxy = new WebProxy
				{
						UseDefaultCredentials = true,
				};
				return webProxy;
			}

			// A real proxy address gets the current user's network credentials explicitly instead
			// of UseDefaultCredentials.
			var proxyServer = new WebProxy
			{
					UseDefaultCredentials = false,
					Address = new Uri(proxyUri.AbsoluteUri),
					Credentials = CredentialCache.DefaultNetworkCredentials
			};

			return proxyServer;
		}
	}
}
