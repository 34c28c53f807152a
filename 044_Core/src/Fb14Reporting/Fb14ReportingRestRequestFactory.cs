/*
 * Builds RestSharp requests for callers that hold an authorization code, returning null when the
 * code is null or empty. The file overload reuses the basic overload for the method, resource and
 * authorization header, then attaches the bytes and an extra header.
 */
using RestSharp;
using System.IO.Abstractions;
using Core.Fb14Reporting.Interfaces;
#pragma warning disable

namespace Core.Fb14Reporting
{
    internal class Fb14ReportingRestRequestFactory : IFb14ReportingRestRequestFactory
    {
        /// <summary>
        /// Used only to strip the extension from an upload's file name.
        /// </summary>
        private readonly IFileSystem _fileSystem;

        public Fb14ReportingRestRequestFactory(IFileSystem fileSystem)
        {
            this._fileSystem = fileSystem;
        }

        public RestRequest CreateRequest(Method method, string resource, string authorizationCode)
        {
            // Callers must handle a null request here; no exception is thrown.
            if (string.IsNullOrEmpty(authorizationCode)) { return null; }

            var request = new RestRequest();
            request.Method = method;
            request.Resource = resource;

            // The authorization code goes into a header whose name comes from the id lookup.
            request.AddHeader(DecodeString(187992), authorizationCode);

            return request;
        }

        public RestRequest CreateRequest(Method method, string resource, string authorizationCode, byte[] file, string fileName)
        {
            RestRequest request;

            if (string.IsNullOrEmpty(authorizationCode))
            {
                return null;
            }
            else
            {
                // Delegating keeps the authorization header identical in both overloads.
                request = CreateRequest(method, resource, authorizationCode);
            }

            if (file != null)
            {
                if (request != null)
                {
                    // For "report.pdf", the form field is named "report" and the sent file name
                    // stays "report.pdf".
                    request.AddFile(_fileSystem.Path.GetFileNameWithoutExtension(fileName), file, fileName);
                }

                // This second header is added only when a file is attached.
                request.AddHeader(DecodeString(136412), DecodeString(61108));
            }

            return request;
        }

        /// <summary>
        /// Returns the object from the external lookup for this id, cast to string.
        /// </summary>
        private static string DecodeString(int id)
        {
            return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
#pragma warning restore
