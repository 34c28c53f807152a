/*
 * Fetches the text body of a URL over HTTP and returns an empty string instead of throwing when
 * the URL is blank or malformed, the status isn't 200, or the request fails. The string overload
 * checks and parses the URL, then passes the Uri to the Uri overload. That overload gets a client
 * from the factory for each call, reads the response, and logs the request and its outcome.
 */
namespace Core.Modules.UpdateCheck;

using Core.Lib.Interface;
using System;
using System.Net.Http;
using System.Threading.Tasks;

public class HttpReader : IHttpReader
{
    private readonly IHttpClientFactory httpClientFactory;
    private readonly ICustomLogger logger;

    public HttpReader(IHttpClientFactory httpClientFactory, ICustomLogger logger)
    {
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;
    }

    public async Task<string> GetFileContentAsync(string url)
    {
        var uri = CreateUriFromString(url);

        if (uri is null)
        {
            return string.Empty;
        }

        return await GetFileContentAsync(uri);
    }

    public async Task<string> GetFileContentAsync(Uri uri)
    {
        var fileContent = string.Empty;

        try
        {
            // Each call gets its own client, which is disposed together with the response when the
            // method returns.
            using var httpClient = this.httpClientFactory.Create();

            using var response = await httpClient.GetAsync(uri).ConfigureAwait(false);

            this.logger.Debug($"HTTP request: '{uri}' HTTP response status: '{response?.StatusCode}' Http response request uri: '{response?.RequestMessage}'");

            // Only status 200 counts as success, so a 204 or 404 response returns the empty
            // string.
            if (response is null || response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.logger.Error($"HTTP request did not succeed, request: '{response?.RequestMessage}'");
                return fileContent;
            }

            fileContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Timeouts and network errors end up here and are logged, and the result stays empty.
            this.logger.Error(ex.ToString());
        }

        return fileContent;
    }

    private Uri? CreateUriFromString(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            this.logger.Error($"Could not create an URI from an empty URL. Clearing URI of DriveComposerMetaRecord.");
            return null;
        }

        this.logger.Debug(url);

        // RelativeOrAbsolute lets a relative string such as "files/meta.json" pass this check. The
        // Uri constructor below needs an absolute URL, so that string throws there and the catch
        // returns null.
        if (!Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
        {
            this.logger.Error($"Could not construct well formed URI from URL: '{url}'. Clearing URI of DriveComposerMetaRecord.");
            return null;
        }

        try
        {
            var uri = new Uri(url);
            return uri;
        }
        catch (Exception ex)
        {
            this.logger.Error($"{ex}");
            return null;
        }
    }
}
