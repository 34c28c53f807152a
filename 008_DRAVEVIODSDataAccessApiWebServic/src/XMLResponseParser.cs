/*
 * Wraps outgoing request XML in a SOAP 1.2 envelope and trims raw replies to a tagged section.
 */
using System.Text.RegularExpressions;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices
{
    public class XMLResponseParser : IXMLResponseParser
    {
        public const string SoapEnvelopeFormat =
"<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" >\r\n   <soap:Header/>\r\n   <soap:Body>\r\n{0}\r\n   </soap:Body>\r\n</soap:Envelope>";

        public string GetXMLEnvelope(string response)
        {
            // Singleline lets "." cross newlines. Captures[0] is the whole match, not the group,
            // so for "<a-b>x</a-b>tail" the result is "<a-b>x</a-b>". Text without a hyphenated
            // tag pair is returned unchanged.
            var match = new Regex(".*<.*-.*>(.*?)</.*-.*>", RegexOptions.Singleline).Match(response);
            if (match.Success)
            {
                return match.Captures[0].Value;
            }

            return response;
        }

        public string EnvelopeRequest(string request)
        {
            // Only the format string is parsed for placeholders, so braces inside the request pass
            // through literally.
            return string.Format(SoapEnvelopeFormat, request);
        }
    }
}
