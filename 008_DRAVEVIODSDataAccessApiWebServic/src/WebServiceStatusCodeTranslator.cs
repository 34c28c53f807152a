/*
 * Maps HTTP status codes to WebServiceStatusCode. Five codes map to their same-named values and
 * every other code yields Unknown.
 */
using System.Net;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices
{
    public class WebServiceStatusCodeTranslator : IWebServiceStatusCodeTranslator
    {
        public WebServiceStatusCode FromHttpStatusCode(HttpStatusCode httpStatuscode)
        {
            switch (httpStatuscode)
            {
                case HttpStatusCode.OK:
                    return WebServiceStatusCode.OK;
                case HttpStatusCode.Forbidden:
                    return WebServiceStatusCode.Forbidden;
                case HttpStatusCode.InternalServerError:
                    return WebServiceStatusCode.InternalServerError;
                case HttpStatusCode.NotFound:
                    return WebServiceStatusCode.NotFound;
                case HttpStatusCode.BadGateway:
                    return WebServiceStatusCode.BadGateway;
                // For example, 401 Unauthorized, 400 BadRequest and success codes such as 201
                // Created all land here, so only 200 produces OK.
                default:
                    return WebServiceStatusCode.Unknown;
            }
        }
    }
}
