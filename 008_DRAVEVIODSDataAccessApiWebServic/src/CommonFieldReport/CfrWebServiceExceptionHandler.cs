/*
 * Turns exceptions from data access into CfrWebserviceResponse values. The three Handle*Exception
 * entry points differ only in the translated message they pass to HandleException. HandleException
 * maps the exception type to a status code. ReadWebException rebuilds a response from an HTTP
 * error reply: it uses the injected translator for the status and the injected parser for the
 * body.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Net;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport
{
    public class CfrWebServiceExceptionHandler : ICfrWebServiceExceptionHandler
    {
        protected readonly IWebServiceStatusCodeTranslator m_webServiceStatusCodeTranslator;
        protected readonly IXMLResponseParser m_XMLResponseParser;

        public CfrWebServiceExceptionHandler(IWebServiceStatusCodeTranslator webServiceStatusCodeTranslator, IXMLResponseParser xmlResponseParser)
        {
            m_webServiceStatusCodeTranslator = webServiceStatusCodeTranslator;
            m_XMLResponseParser = xmlResponseParser;
        }

        public CfrWebserviceResponse HandleAccessException(Exception ex)
        {
            return HandleException(ex, global::DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(TranslationConstants.NO_PRIVILEGES));
        }

        public CfrWebserviceResponse HandleDataRetrieveException(Exception ex)
        {
            return HandleException(ex, Translator.Translate(TranslationConstants.CANNOT_RETRIEVE_DATA));
        }

        public CfrWebserviceResponse HandleDataSendingException(Exception ex)
        {
            return HandleException(ex, Translator.Translate(TranslationConstants.CANNOT_SEND_DATA));
        }

        /// <summary>
        /// The type tests run in the order written. Only the WebException and schema-validation
        /// branches keep the exception object on the response; the directory-related branches
        /// record just the status, the message and the exception text.
        /// </summary>
        public CfrWebserviceResponse HandleException(Exception ex, string message)
        {
            if (ex is WebException)
            {
                return new CfrWebserviceResponse(ex, WebServiceStatusCode.NetworkIssue, message, ex.Message);
            }
            if (ex is ActiveDirectoryObjectNotFoundException)
            {
                return new CfrWebserviceResponse(WebServiceStatusCode.NetworkIssue, message, ex.Message);
            }
            if (ex is DirectoryServicesCOMException)
            {
                return new CfrWebserviceResponse(WebServiceStatusCode.AccessDenied, message, ex.Message);
            }
            if (ex is DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory.ActiveDirectoryAccountNotFoundException)
            {
                return new CfrWebserviceResponse(WebServiceStatusCode.AccessDenied, message, ex.Message);
            }
            if (ex is ActiveDirectoryServerDownException)
            {
                return new CfrWebserviceResponse(WebServiceStatusCode.NetworkIssue, message, ex.Message);
            }
            if (ex is CfrRequestSchemaValidationException)
            {
                return new CfrWebserviceResponse(ex, WebServiceStatusCode.SchemaValidationError, message, ex.Message);
            }

            // Any unlisted exception type becomes InternalServerError through the two-argument
            // constructor, so the caller's message is not attached here.
            return new CfrWebserviceResponse(ex, WebServiceStatusCode.InternalServerError);
        }

        public CfrWebserviceResponse ReadWebException(WebException exception)
        {
            
            // Only a protocol error carries a server reply worth reading. Any other status, such
            // as a timeout or a name-resolution failure, skips to the rethrow below.
            if (exception.Status == WebExceptionStatus.ProtocolError)
            {
                var response = exception.Response as HttpWebResponse;
                if (response != null)
                {
                    // The reader is disposed once the whole body has been read, which also closes
                    // the underlying response stream.
                    using (var stream = new StreamReader(response.GetResponseStream()))
                    {
                        // For example, a 404 reply becomes NotFound, the exception message becomes
                        // the message, and the body is passed through GetXMLEnvelope.
                        return new CfrWebserviceResponse(exception, m_webServiceStatusCodeTranslator.FromHttpStatusCode(response.StatusCode), exception.Message, m_XMLResponseParser.GetXMLEnvelope(stream.ReadToEnd()));
                    }

                }
            }

            // Reached when the status is not a protocol error or the response is not an
            // HttpWebResponse, so the caller gets the original exception back.
            throw exception;
        }
    }
}
