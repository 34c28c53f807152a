using System;
using System.Collections.Generic;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

namespace DRAVEVIO.DS.MoR.Client.Api
{
    /// <summary>
    /// Proxy class for communicating with xml webservice
    /// </summary>
    public interface IMorFieldReportWebServiceXmlProxy : IDisposable
    {
        /// <summary>
        /// Check Client Authentication validation of the request from the webservice.
        /// </summary>
        /// <returns>An object containing the webservice response</returns>
        CfrWebserviceResponse CheckAuthentication(string request);


        /// <summary>
        /// Submits a field report request with its attachments; the response object carries the
        /// webservice result, as for the other calls on this proxy.
        /// </summary>
        CfrWebserviceResponse SaveFieldReport(string request, IList<MorFieldReportAttachement> attachements);
    }
}
