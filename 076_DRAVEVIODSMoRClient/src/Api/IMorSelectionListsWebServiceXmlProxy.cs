using System;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

namespace DRAVEVIO.DS.MoR.Client.Api
{
    /// <summary>
    /// Proxy class for communicating with xml webservice
    /// </summary>
    public interface IMorSelectionListsWebServiceXmlProxy : IDisposable
    {
        /// <summary>
        /// Sends the request to the server based on method name.
        /// </summary>
        CfrWebserviceResponse SendRequest(string methodName, string request);      
    }
}
