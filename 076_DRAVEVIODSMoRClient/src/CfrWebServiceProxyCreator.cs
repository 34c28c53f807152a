/*
 * Abstract factory for the MoR service proxies. Each method builds one proxy from the caller's
 * email, security token and client name. The XML proxies also take the endpoint URI they post to.
 */
using DRAVEVIO.DS.MoR.Client.Api;
using System;

namespace DRAVEVIO.DS.MoR.Client
{
    public abstract class CfrWebServiceProxyCreator : ICfrWebServiceProxyCreator
    {
        public abstract IMorCommonBoardStructureWebServiceXmlProxy CreateCommonBoardStructureXmlProxy(Uri endpointUri, string email, string securityToken, string client);
        public abstract IMorFieldReportWebServiceXmlProxy CreateFieldReportXmlProxy(Uri endpointUri, string email, string securityToken, string client);
        public abstract IMorInstalledBaseWebServiceXmlProxy CreateInstalledBaseXmlProxy(Uri endpointUri, string email, string securityToken, string client);
        /// <summary>
        /// Takes no endpoint URI because the REST client receives its target URL with each download
        /// call.
        /// </summary>
        public abstract IMorRestProxy CreateRestProxy(string email, string securityToken, string client);
        public abstract IMorSelectionListsWebServiceXmlProxy CreateSelectionListsXmlProxy(Uri endpointUri, string email, string securityToken, string client);
    }
}
