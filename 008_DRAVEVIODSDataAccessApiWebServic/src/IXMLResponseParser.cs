/*
 * Declares wrapping an outgoing request and extracting an envelope from a response.
 */
namespace DRAVEVIO.DS.DataAccess.Api.WebServices;

public interface IXMLResponseParser
{
	string EnvelopeRequest(string request);

	string GetXMLEnvelope(string response);
}
