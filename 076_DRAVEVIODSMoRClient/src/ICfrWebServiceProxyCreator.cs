using System;
using DRAVEVIO.DS.MoR.Client.Api;

namespace DRAVEVIO.DS.MoR.Client
{
    /// <summary>
    /// ICfrWebServiceProxyCreator creates proxies to the web service based on IIS server.
    /// </summary>
    public interface ICfrWebServiceProxyCreator
    {
        /// <summary>
        /// Create the Selection Lists Xml Proxy
        /// </summary>
        /// <param name="endpointUri">End point uri for generated proxy class instance</param>
        /// <param name="email">User email</param>
        /// <param name="securityToken">Security token acquired from CaseManager</param>
        /// <param name="client">Client installation identifier acquired from CaseManager</param>
        IMorSelectionListsWebServiceXmlProxy CreateSelectionListsXmlProxy(Uri endpointUri,
            string email, string securityToken, string client);

        /// <summary>
        /// Create the Installed Base Xml Proxy
        /// </summary>
        /// <param name="endpointUri">End point uri for generated proxy class instance</param>
        /// <param name="email">User email</param>
        /// <param name="securityToken">Security token acquired from CaseManager</param>
        /// <param name="client">Client installation identifier acquired from CaseManager</param>
        IMorInstalledBaseWebServiceXmlProxy CreateInstalledBaseXmlProxy(Uri endpointUri,
            string email, string securityToken, string client);

        /// <summary>
        /// Create the Common Board Structure Xml Proxy
        /// </summary>
        /// <param name="endpointUri">End point uri for generated proxy class instance</param>
        /// <param name="email">User email</param>
        /// <param name="securityToken">Security token acquired from CaseManager</param>
        /// <param name="client">Client installation identifier acquired from CaseManager</param>
        IMorCommonBoardStructureWebServiceXmlProxy CreateCommonBoardStructureXmlProxy(Uri endpointUri,
            string email, string securityToken, string client);

        /// <summary>
        /// Create the Field Report Xml Proxy
        /// </summary>
        /// <param name="endpointUri">End point uri for generated proxy class instance</param>
        /// <param name="email">User email</param>
        /// <param name="securityToken">Security token acquired from CaseManager</param>
        /// <param name="client">Client installation identifier acquired from CaseManager</param>
        IMorFieldReportWebServiceXmlProxy CreateFieldReportXmlProxy(Uri endpointUri,
            string email, string securityToken, string client);
                
        /// <summary>
        /// Create the Rest proxy
        /// </summary>
        IMorRestProxy CreateRestProxy(string email, string securityToken, string client);
    }
}
