/*
 * Declares the mapping from an HTTP status code to WebServiceStatusCode.
 */
using System.Net;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices;

public interface IWebServiceStatusCodeTranslator
{
	WebServiceStatusCode FromHttpStatusCode(HttpStatusCode httpStatuscode);
}
