/*
 * Extends the base web-service response with a file name, raw bytes and a request URI. Convert
 * builds a new instance from an existing base response by passing its error, status code, message
 * and response text to the four-argument constructor; the three extra properties are left at their
 * defaults for the caller to fill.
 */
using System;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport
{
    public class CfrRestWebServiceResponse : CfrWebserviceResponse    
    {
        public CfrRestWebServiceResponse()
        {

        }

        public static CfrRestWebServiceResponse Convert(CfrWebserviceResponse value)
        {
            return new CfrRestWebServiceResponse(value.Error, value.StatusCode, value.Message, value.Response);
        }

        public CfrRestWebServiceResponse(Exception error, WebServiceStatusCode statusCode)
            : base(error, statusCode)
        {

        }

        public CfrRestWebServiceResponse(WebServiceStatusCode statusCode, string message, string response)
            : base(statusCode, message, response)
        {

        }

        public CfrRestWebServiceResponse(Exception error, WebServiceStatusCode statusCode, string message, string response)
            : base(error, statusCode, message, response)
        {

        }

        public string FileName { get; set; }

        public byte[] RawBytes { get; set; }
        public string RequestUri { get; set; }
    }

}
