/*
 * XML proxy for the selection-lists service. SendRequest lets the caller name any SOAP method and
 * posts the request through MorServiceXmlClientBase.WebServiceCall, after validating it against
 * the SelectionListsXsd schema from the CFR configuration.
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
  public class MorSelectionListsServiceXmlProxyClient : MorServiceXmlClientBase, IMorSelectionListsWebServiceXmlProxy, IDisposable
  {
    public MorSelectionListsServiceXmlProxyClient(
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

    public CfrWebserviceResponse SendRequest(string methodName, string request)
    {
      // Validation runs before any network traffic, so a request that fails the schema throws
      // instead of returning a response.
      return WebServiceCall(methodName, request, m_cfrConfiguration.SelectionListsXsd);
    }

    /// <summary>
    /// Only delegates to the base, which suppresses finalization.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
    }
  }
}
