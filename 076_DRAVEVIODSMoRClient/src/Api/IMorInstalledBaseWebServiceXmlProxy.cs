using System;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

namespace DRAVEVIO.DS.MoR.Client.Api
{
    /// <summary>
    /// Proxy class for communicating with xml webservice
    /// </summary>
    public interface IMorInstalledBaseWebServiceXmlProxy : IDisposable
    {
        /// <summary>
        /// Check Client Authentication validation of the request from the webservice.
        /// </summary>
        /// <returns>An object containing the webservice response</returns>
        CfrWebserviceResponse CheckAuthentication(string request);


        /// <summary>
        /// Gets installed bases with given Id.
        /// </summary>
        /// <returns>An object containing the webservice response</returns>
        CfrWebserviceResponse GetInstalledBaseInfo(string request);
    }
}
