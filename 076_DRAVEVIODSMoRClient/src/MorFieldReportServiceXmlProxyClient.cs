/*
 * XML proxy for the field-report service, built on MorServiceXmlClientBase. Method names and the
 * FieldReportXsd schema come from the CFR configuration given at construction. CheckAuthentication
 * posts a plain SOAP envelope. SaveFieldReport sends the envelope and its attachment files
 * together as one MTOM multipart request.
 */
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using DRAVEVIO.DS.MoR.Client.Api;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DS.MoR.Client
{
  public class MorFieldReportServiceXmlProxyClient : MorServiceXmlClientBase, IMorFieldReportWebServiceXmlProxy, IDisposable
  {
    public MorFieldReportServiceXmlProxyClient(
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

    /// <summary>
    /// Read on every call, so method names and the schema are looked up again for each request.
    /// </summary>
    protected ICommonFieldReportConfigurationProvider m_cfrConfiguration;

    public CfrWebserviceResponse CheckAuthentication(string request)
    {
      // The request is checked against FieldReportXsd before it is sent. An invalid request throws
      // and never reaches the network.
      return this.WebServiceCall(this.m_cfrConfiguration.FieldReport_checkAuthenticationMethodName, request, this.m_cfrConfiguration.FieldReportXsd);
    }

    public CfrWebserviceResponse SaveFieldReport(string request, IList<MorFieldReportAttachement> attachements)
    {
      // The configured method name also becomes the action of the root MIME part. Attachment files
      // are read from disk while the request body is being written.
      return this.WebServiceCallWithAttachements(this.m_cfrConfiguration.FieldReport_saveFieldReportMethodName, request, this.m_cfrConfiguration.FieldReportXsd, attachements);
    }
  }
}
