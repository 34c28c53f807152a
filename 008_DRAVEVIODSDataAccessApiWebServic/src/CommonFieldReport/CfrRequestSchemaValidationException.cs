/*
 * Exception that keeps the request text and schema it failed validation against, together with a
 * message and inner cause.
 */
namespace DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport
{
    using System;

    public class CfrRequestSchemaValidationException : Exception
    {
        /// <summary>
        /// Request and schema are stored as given, including null.
        /// </summary>
        public CfrRequestSchemaValidationException(string request, string schema, string message, Exception innerException) : base(message, innerException)
        {
            Request = request;
            Schema = schema;
        }

        public string Schema { get; set; }

        public string Request { get; set; }
    }
}
