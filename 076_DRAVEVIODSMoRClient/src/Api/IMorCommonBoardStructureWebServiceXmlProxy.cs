using System;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

namespace DRAVEVIO.DS.MoR.Client.Api
{
    /// <summary>
    /// Proxy class for communicating with xml webservice
    /// </summary>
    public interface IMorCommonBoardStructureWebServiceXmlProxy : IDisposable
    {
        /// <summary>
        /// Sends a xml request to the webservice.
        /// </summary>
        /// <returns>An object containing the webservice response</returns>
        CfrWebserviceResponse SendRequest(string methodName, string request);

        /// <summary>
        /// Check Client Authentication validation of the request from the webservice.
        /// </summary>
        /// <returns>An object containing the webservice response</returns>
        CfrWebserviceResponse CheckAuthentication(string request);


        /// <summary>
        /// Gets Board Settings based on input request.
        /// </summary>
        /// <returns>An object containing the webservice response</returns>
        CfrWebserviceResponse GetBoardSettings(string request);
    }
}
