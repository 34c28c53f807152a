/*
 * Shared SOAP-over-HTTP code for the XML proxies. The two protected entry points only choose a
 * Content-Type and a body writer. They pass these to the private WebServiceCall, which envelopes,
 * logs and validates the request, POSTs it with the identity headers, and turns the reply or a
 * WebException into a CfrWebserviceResponse. The identity values and endpoint URI are set at
 * construction and used by every call on the instance.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace DRAVEVIO.DS.MoR.Client
{
  public abstract class MorServiceXmlClientBase : IDisposable
  {
    #region Fields

    protected readonly ICfrWebServiceExceptionHandler m_CfrWebServiceExceptionHandler;
    protected readonly string m_client;
    protected readonly string m_email;
    protected readonly IDSLoggerManager m_loggerManager;
    protected readonly string m_securityToken;
    protected readonly IWebServiceStatusCodeTranslator m_webServiceStatusCodeTranslator;
    protected readonly IXMLResponseParser m_XMLResponseParser;

    /// <summary>
    /// Target of every POST from this instance. It is set once in the constructor.
    /// </summary>
    protected System.Uri m_endpointUri = null;

    #endregion

    #region Private fields

    private readonly Workspace m_workspace;
    private readonly ISchemaUtils m_schemaUtils;

    #endregion

    #region Constructors

    public MorServiceXmlClientBase(
      Workspace workspace,
      System.Uri endpointUri,
      string email,
      string securityToken,
      string client,
      IWebServiceStatusCodeTranslator webServiceStatusCodeTranslator,
      IXMLResponseParser xmlResponseParser,
      ICfrWebServiceExceptionHandler cfrWebServiceExceptionHandler,
      IDSLoggerManager loggerManager,
      ISchemaUtils schemaUtils)
    {
      this.m_schemaUtils = schemaUtils;
      this.m_loggerManager = loggerManager;
      this.m_client = client;
      this.m_CfrWebServiceExceptionHandler = cfrWebServiceExceptionHandler;
      this.m_XMLResponseParser = xmlResponseParser;
      m_workspace = workspace;
      m_email = email;
      m_securityToken = securityToken;
      m_endpointUri = endpointUri;
      m_webServiceStatusCodeTranslator = webServiceStatusCodeTranslator;
    }

    /// <summary>
    /// The finalizer runs Dispose. Dispose calls GC.SuppressFinalize, so after an explicit Dispose
    /// the finalizer does not run later.
    /// </summary>
    ~MorServiceXmlClientBase()
    {
      this.Dispose();
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Fills headers to the web service request.
    /// </summary>
    /// <param name="request">Request to endpoint</param>
    protected void FillHeaders(HttpWebRequest request)
    {
      // A null request is ignored instead of throwing.
      if (request == null)
      {
        return;
      }

      // Each header is added as one "name: value" string, using the names from MorClientConsts.
      request.Headers.Add($"{MorClientConsts.Headers.XUserEmail}: {m_email}");
      request.Headers.Add($"{MorClientConsts.Headers.XSecurityToken}: {m_securityToken}");
      request.Headers.Add($"{MorClientConsts.Headers.XClient}: {m_client}");
    }

    /// <summary>
    /// Validates the given xml against given schema.
    /// </summary>
    protected void ValidateXml(string xmlToValidate, string schema)
    {
      try
      {
        this.m_schemaUtils.ValidateContentAgainstSchemaString(xmlToValidate, schema, false);
      }
      catch (Exception ex)
      {
        // Any validation failure is logged with its stack trace. It is then rethrown as
        // CfrRequestSchemaValidationException, which carries the XML, the schema and the original
        // error.
        this.m_loggerManager.LogError($"CFR Webservice request validation with schema failed: {ex.Message}\n{ex.StackTrace}");
        throw new CfrRequestSchemaValidationException(xmlToValidate, schema, ex.Message, ex);
      }
    }

    #endregion

    /// <summary>
    /// Calls the web service method with normal (SOAP) request and returns service response.
    /// </summary>
    /// <param name="methodName">Web service method name</param>
    /// <param name="request">Request to service</param>
    /// <param name="schema">Schema to validate request against</param>
    protected CfrWebserviceResponse WebServiceCall(string methodName, string request, string schema)
    {
      var updateWebRequest = new Action<HttpWebRequest>(httpRequest =>
      {
        // Plain SOAP 1.2 content type. The body is the envelope text alone.
        httpRequest.ContentType = "application/soap+xml;charset=UTF-8";
      });

      var requestStreamHandler = new Action<StreamWriter, string>((requestStream, envelope) =>
      {
        requestStream.Write(envelope);
      });

      return WebServiceCall(methodName, request, schema, updateWebRequest, requestStreamHandler);
    }

    /// <summary>
    /// Calls the web service method with MTOM attachements (SOAP in MTOM) request and returns service response.
    /// </summary>
    /// <param name="methodName">Web service method name</param>
    /// <param name="request">Request to service</param>
    /// <param name="schema">Schema to validate request against</param>
    /// <param name="attachements">List of attachements to be sent with message</param>
    protected CfrWebserviceResponse WebServiceCallWithAttachements(string methodName, string request, string schema, IList<MorFieldReportAttachement> attachements)
    {
      // The same boundary must appear in the Content-Type and before every part, so both use this
      // one variable.
      string boundary = "boundary388.5294117647058824932.470588235294118";
      var boundarybytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
      // Content-ID of the root part. The start parameter of the Content-Type points to it, which
      // tells the receiver which part holds the SOAP envelope.
      var mainPartId = "rootpart@soapui.org";

      var updateWebRequest = new Action<HttpWebRequest>(httpRequest =>
      {
        httpRequest.ContentType = "multipart/related; type=\"application/xop+xml\"; start=\"<" + mainPartId + ">\"; start-info=\"application/soap+xml\"; action=\"\"; boundary=\"" + boundary + "\"";
      });

      var requestStreamHandler = new Action<StreamWriter, string>((requestStream, envelope) =>
      {
        var requestStreamBinaryWriter = new BinaryWriter(requestStream.BaseStream);
        // {0} becomes the root Content-ID and {1} becomes the method name used as the action.
        var mainHeader = "Content-Transfer-Encoding: 8bit\r\nContent-Type: application/xop+xml;charset=UTF-8;type=\"application/soap+xml\"; action=\"{1}\"\r\nContent-ID: <{0}>\r\n\r\n";

        // Flushes the text buffered in the StreamWriter before raw bytes go to BaseStream. Without
        // this, the boundary could be written ahead of earlier text and break the part order.
        requestStream.Flush();
        requestStreamBinaryWriter.Write(boundarybytes, 0, boundarybytes.Length);
        requestStreamBinaryWriter.Flush();
        requestStream.Write(string.Format(mainHeader, mainPartId, methodName));
        requestStream.Write(envelope);
        requestStream.Flush();

        // {0} is the attachment Name, used for both name and filename, and {1} is its Cid.
        var attachementHeader = "Content-Transfer-Encoding: binary\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachement; name=\"{0}\"; filename=\"{0}\"\r\nContent-ID: <{1}>\r\n\r\n";

        // An empty list sends only the root part and the closing boundary. A null list throws when
        // it is enumerated.
        foreach (var attachement in attachements)
        {
          requestStreamBinaryWriter.Write(boundarybytes, 0, boundarybytes.Length);
          requestStreamBinaryWriter.Flush();

          requestStream.Write(string.Format(attachementHeader, attachement.Name, attachement.Cid));
          requestStream.Flush();

          // Each file is read fully into memory. A missing or unreadable file throws an exception
          // that is not a WebException, so it escapes the catch in WebServiceCall.
          var bytes = System.IO.File.ReadAllBytes(attachement.FilePath);
          requestStreamBinaryWriter.Write(bytes, 0, bytes.Length);
          requestStreamBinaryWriter.Flush();
        }

        // The closing delimiter ends with two extra dashes, which marks the end of the multipart
        // body.
        var endBoundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
        requestStreamBinaryWriter.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
        requestStreamBinaryWriter.Flush();
      });

      return WebServiceCall(methodName, request, schema, updateWebRequest, requestStreamHandler);
    }

    /// <summary>
    /// Calls the web service method.
    /// </summary>
    /// <param name="methodName">Web service method name</param>
    /// <param name="request">Request to service</param>
    /// <param name="schema">Schema to validate request against</param>
    /// <param name="updateRequest">Callback function to update the web request</param>
    /// <param name="requestStreamHandler">Callback function to update the request stream</param>
    private CfrWebserviceResponse WebServiceCall(string methodName, string request, string schema, Action<HttpWebRequest> updateRequest, Action<StreamWriter, string> requestStreamHandler)
    {
      // Validation runs on the enveloped request, so an invalid request throws before any
      // connection is opened.
      var envelope = m_XMLResponseParser.EnvelopeRequest(request);
      this.m_loggerManager.LogInformation($"CFR Webservice method {methodName} called, request:\n{envelope}");
      ValidateXml(envelope, schema);

      var webRequest = (HttpWebRequest)WebRequest.Create(this.m_endpointUri);
      try
      {
        webRequest.Method = "POST";
        webRequest.ProtocolVersion = HttpVersion.Version11;
        webRequest.Credentials = CredentialCache.DefaultCredentials;
        FillHeaders(webRequest);

        // Runs after FillHeaders and before the request stream is requested, because
        // HttpWebRequest headers and Content-Type cannot change after that point.
        if (updateRequest != null)
        {
          updateRequest(webRequest);
        }

        // Disposing the writer flushes and closes the request stream, which completes the body
        // before GetResponse reads the reply.
        using (var requestStream = new StreamWriter(webRequest.GetRequestStream(), System.Text.Encoding.UTF8))
        {
          if (requestStreamHandler != null)
          {
            requestStreamHandler(requestStream, envelope);
          }
        }

        // Error statuses make GetResponse throw WebException, and the catch below hands it to the
        // exception handler.
        using (var httpResponse = (HttpWebResponse)webRequest.GetResponse())
        {
          using (var responseStream = new StreamReader(httpResponse.GetResponseStream()))
          {
            var response = responseStream.ReadToEnd();
            this.m_loggerManager.LogInformation($"CFR Webservice method {methodName} response:\n{response}");

            // The parser reduces the reply body to its XML envelope, which is returned with the
            // translated status.
            return new CfrWebserviceResponse(this.m_webServiceStatusCodeTranslator.FromHttpStatusCode(httpResponse.StatusCode), this.m_XMLResponseParser.GetXMLEnvelope(response));
          }
        }
      }
      catch (WebException exception)
      {
        // Only WebException becomes a response. Other exceptions, including schema validation
        // failures, reach the caller.
        return this.m_CfrWebServiceExceptionHandler.ReadWebException(exception);
      }
    }
    /// <summary>
    /// Virtual so that subclasses can override it. Here it only suppresses finalization.
    /// </summary>
    public virtual void Dispose()
    {
      GC.SuppressFinalize(this);
    }
  }
}
