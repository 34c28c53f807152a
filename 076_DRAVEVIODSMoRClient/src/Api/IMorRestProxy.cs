using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using System;
using System.Threading;

namespace DRAVEVIO.DS.MoR.Client.Api
{
    /// <summary>
    /// Proxy class for communicating with restful webservice
    /// </summary>
    public interface IMorRestProxy : IDisposable
    {
        /// <summary>
        /// Downloads the required resource from the server.
        /// </summary>
        CfrRestWebServiceResponse DownloadRestResource(string restUrl, CancellationToken token);
    }
}
