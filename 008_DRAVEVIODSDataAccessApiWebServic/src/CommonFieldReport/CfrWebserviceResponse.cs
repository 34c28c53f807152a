/*
 * Carries the outcome of a web service call: status code, message, response text and an optional
 * error, with IsError true exactly when an error is set. The three shorter constructors chain into
 * the four-argument one and leave the text fields they omit null. The parameterless constructor
 * sets Unknown status and empty strings, and it builds Empty.
 */
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport
{
    using System;

    public class CfrWebserviceResponse
    {
        /// <summary>
        /// Created once by the static constructor; its properties stay settable, so any change made
        /// through it is seen by every user of Empty.
        /// </summary>
        public static readonly CfrWebserviceResponse Empty;

        public CfrWebserviceResponse()
        {
            StatusCode = WebServiceStatusCode.Unknown;
            Message    = string.Empty;
            Response   = string.Empty;
        }

        public CfrWebserviceResponse(Exception error, WebServiceStatusCode statusCode, string message, string response)
        {
            this.Error        = error;
            this.StatusCode   = statusCode;
            this.Message      = message;
            this.Response     = response;
        }

        public CfrWebserviceResponse(WebServiceStatusCode statusCode, string message, string response) : this(null,statusCode, message, response)
        {
        }

        public CfrWebserviceResponse(Exception error, WebServiceStatusCode statusCode) : this(error, statusCode, null, null)
        {
        }

        public CfrWebserviceResponse(WebServiceStatusCode statusCode, string response) : this(null, statusCode, null, response)
        {
        }

        public Exception Error { get; set; }

        public bool IsError => Error != null;

        public string Message { get; set; }

        public string Response { get; set; }

        public WebServiceStatusCode StatusCode { get; set; }

        public object Tag { get; set; }

        static CfrWebserviceResponse()
        {
            Empty = new CfrWebserviceResponse();
        }
    }
}
