/*
 * XML proxy for the installed-base service, built on MorServiceXmlClientBase. Both operations take
 * their method name and the InstalledBaseXsd schema from the CFR configuration. They post a plain
 * SOAP envelope and return the translated status together with the reply envelope.
 */
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using DRAVEVIO.DS.MoR.Client.Api;
using System;

namespace DRAVEVIO.DS.MoR.Client
{
  public class MorInstalledBaseServiceXmlProxyClient : MorServiceXmlClientBase, IMorInstalledBaseWebServiceXmlProxy, IDisposable
  {
    public MorInstalledBaseServiceXmlProxyClient(
      Workspace workspace,
      ICommonFieldReportConfigurationProvider cfrConfiguration,
      Uri endpointUri,
      string email,
      string securityToken,
      string client,
      IWebServiceStatusCodeTranslator webServiceStatusCodeTranslator,
      IXMLResponseParser xmlResponseParser,
      ICfrWebServiceExceptionHandler cfrWebServiceExceptionHandler,
      IDSLoggerManager loggerManager,
      ISchemaUtils schemaUtils)
      : base(workspace, endpointUri, email, securityToken, client, webServiceStatusCodeTranslator, xmlResponseParser, cfrWebServiceExceptionHandler, loggerManager, schemaUtils)
    {
      this.m_cfrConfiguration = cfrConfiguration;
    }

    protected ICommonFieldReportConfigurationProvider m_cfrConfiguration;

    public CfrWebserviceResponse CheckAuthentication(string request)
    {
      // Schema validation runs before the POST, so a request that does not match InstalledBaseXsd
      // throws CfrRequestSchemaValidationException.
      return this.WebServiceCall(this.m_cfrConfiguration.InstalledBase_checkAuthenticationMethodName, request, this.m_cfrConfiguration.InstalledBaseXsd);
    }

    public CfrWebserviceResponse GetInstalledBaseInfo(string request)
    {
      // Uses the same schema as CheckAuthentication; only the configured method name differs.
      return this.WebServiceCall(this.m_cfrConfiguration.InstalledBase_getInstalledBaseInfoMethodName, request, this.m_cfrConfiguration.InstalledBaseXsd);
    }
  }
}
