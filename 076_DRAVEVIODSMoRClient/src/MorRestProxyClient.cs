/*
 * Downloads a binary resource over REST with RestSharp and returns the outcome as a
 * CfrRestWebServiceResponse. DownloadRestResource checks the URL and the stored identity values,
 * then builds a request with the headers from MorServiceRestClientBase. It blocks until the
 * asynchronous call and its continuation finish. The continuation maps cancellation, faults and
 * HTTP status into the result. On success it keeps the raw bytes and uses GetFileName to read the
 * name from the Content-Disposition header.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using DRAVEVIO.DS.MoR.Client.Api;
using RestSharp;
using System;
using System.Linq;
using System.Net;
using System.Net.Mime;
using System.Threading;

namespace DRAVEVIO.DS.MoR.Client
{
  public class MorRestProxyClient : MorServiceRestClientBase, IMorRestProxy, IDisposable
  {
    protected readonly IWebServiceStatusCodeTranslator m_webServiceStatusCodeTranslator;
    private readonly string m_client;
    private readonly string m_email;
    private readonly string m_securityToken;
    /// <summary>
    /// Fallback prefixes, used only when the Content-Disposition value cannot be parsed. Spaced
    /// forms come before unspaced ones, and matching ignores case.
    /// </summary>
    private readonly string[] m_fileNamePrefixes = { "filename =", "filename=", "filename* =", "filename*=" };

    public MorRestProxyClient(string email, string securityToken, string client, IWebServiceStatusCodeTranslator webServiceStatusCodeTranslator)
    {
      this.m_client = client;
      this.m_email = email;
      this.m_securityToken = securityToken;
      this.m_webServiceStatusCodeTranslator = webServiceStatusCodeTranslator;
    }

    /// <summary>
    /// Downloads the REST resource from the specified URI.
    /// </summary>
    /// <param name="restUrl">The REST URI.</param>
    /// <param name="token">The cancellation token.</param>
    /// <exception cref="System.ArgumentNullException">restUrl</exception>
    /// <exception cref="System.ArgumentException">Request URI cannot be empty</exception>
    public CfrRestWebServiceResponse DownloadRestResource(string restUrl, CancellationToken token)
    {
      // A null URL gives ArgumentNullException and an empty one gives ArgumentException.
      if (restUrl == null)
        throw new ArgumentNullException(nameof(restUrl));

      if (string.IsNullOrEmpty(restUrl))
        throw new ArgumentException(@"Request URI cannot be empty");

      // These values come from the constructor, so a missing one is an InvalidOperationException.
      // All three are checked before a request is built.
      if (string.IsNullOrEmpty(m_email))
        throw new InvalidOperationException(@"Email cannot be empty");

      if (string.IsNullOrEmpty(m_securityToken))
        throw new InvalidOperationException(@"Security token cannot be empty");

      if (string.IsNullOrEmpty(m_client))
        throw new InvalidOperationException(@"Client name cannot be empty");

      var result = new CfrRestWebServiceResponse
      {
        RequestUri = restUrl,
      };

      var request = CreateBaseRequest(this.m_email, this.m_securityToken, this.m_client);


      var restClient = new RestClient(restUrl);
      // Wait blocks the caller until the continuation has filled result. If the continuation
      // itself throws, Wait rethrows the error wrapped in an AggregateException.
      restClient
        .ExecuteAsync(request, token)
        .ContinueWith(t =>
        {
          // A cancelled token is reported as NoConnection with a localized message instead of an
          // exception.
          if (t.IsCanceled)
          {
            result.StatusCode = WebServiceStatusCode.NoConnection;
            result.Message = Translator.Translate("Global.OperationCanceled");

            return;
          }

          if (t.IsFaulted)
          {
            result.Message = $"Could not download REST resource from='{restUrl}'";
            result.StatusCode = WebServiceStatusCode.OperationFailed;
            result.Error = t.Exception;

            return;
          }

          var resp = t.Result;
          if (resp == null)
          {
            result.Message = $"Could not download REST resource from='{restUrl}'";
            result.StatusCode = WebServiceStatusCode.OperationFailed;

            return;
          }

          result.StatusCode = this.m_webServiceStatusCodeTranslator.FromHttpStatusCode(resp.StatusCode);
          // If the translator returns NoConnection but RestSharp recorded a WebException, the
          // status is reported as OperationFailed.
          if (result.StatusCode == WebServiceStatusCode.NoConnection && resp.ErrorException != null && resp.ErrorException is WebException)
          {
            result.StatusCode = WebServiceStatusCode.OperationFailed;
          }

          // Any status other than 200 keeps the body text and the error. Only a 200 reply fills
          // RawBytes and FileName.
          if (resp.StatusCode != HttpStatusCode.OK)
          {
            result.Message = $"Could not download REST resource from='{restUrl}'";
            result.Error = resp.ErrorException;
            result.Response = resp.Content;
          }
          else
          {
            result.Message = resp.StatusDescription;
            result.RawBytes = resp.RawBytes;
            result.FileName = this.GetFileName(resp);

            // Response holds a localized message that contains the file name, not the payload
            // itself.
            result.Response = string.Format(Translator.Translate("CFR.DataDownloadedFromRestService"), result.FileName);
          }
        })
        .Wait();

      return result;
    }

    public string GetFileName(RestResponse response)
    {
      // Ordinal comparison means a header name that differs in case from Content-Disposition is
      // not found, and null is returned.
      var val = response?.Headers.FirstOrDefault(x => x.Name.Equals("Content-Disposition", StringComparison.Ordinal))?.Value;
      if (val == null)
        return null;

      try
      {
        // For attachment; filename="data.bin" the parser returns data.bin.
        var cd = new ContentDisposition((string)val);
        return cd.FileName;
      }
      catch (FormatException e)
      {
        // If parsing threw for a value containing filename="my file.bin", the prefix filename=
        // matches. The text after it, with spaces and quotes trimmed, gives my file.bin.
        foreach (var fileNamePrefix in m_fileNamePrefixes)
        {
          var valueIndex = ((string)val).IndexOf(fileNamePrefix, StringComparison.InvariantCultureIgnoreCase);
          if (valueIndex != -1)
          {
            return ((string)val).Substring(valueIndex + fileNamePrefix.Length)?.Trim().Trim('"');
          }
        }

        // If no prefix matches, the original FormatException is rethrown.
        throw;
      }
    }
  }
}
