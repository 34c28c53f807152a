/*
 * XML proxy for the board-structure service. Every call goes to
 * MorServiceXmlClientBase.WebServiceCall with the BoardStructureXsd schema from the CFR
 * configuration. GetBoardSettings looks up its method name in the configuration, SendRequest takes
 * the method name from the caller, and CheckAuthentication is not supported.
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
  public class MorCommonBoardStructureServiceXmlProxyClient : MorServiceXmlClientBase, IMorCommonBoardStructureWebServiceXmlProxy, IDisposable
  {
    /// Name of endpoint in configuration file for board structure (common hardware)
    private const string boardStructureEndpointName = "board-structure";
    /// Name of the method in configuration file for common hardware: get converter board settings
    private const string getConverterBoardSettingsMethodName = "getConverterBoardSettings";
    public MorCommonBoardStructureServiceXmlProxyClient(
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
    /// CFR configuration that supplies endpoint method names and XSD schemas. It is assigned only
    /// in the constructor.
    /// </summary>
    protected ICommonFieldReportConfigurationProvider m_cfrConfiguration;

    public CfrWebserviceResponse CheckAuthentication(string request)
    {
      // Always throws, because this proxy has no authentication check.
      throw new NotSupportedException();
    }

    public CfrWebserviceResponse GetBoardSettings(string request)
    {
      // If the configuration, the board-structure endpoint or its getConverterBoardSettings entry
      // is missing, the method name stays empty. On the plain SOAP path the name only appears in
      // log lines, so an empty name does not stop the request.
      string methodName = string.Empty;
      // Get method name for GetConverterBoardSettings from config
      if (this.m_cfrConfiguration != null 
        && this.m_cfrConfiguration.EndpointConfigurations.ContainsKey(boardStructureEndpointName)
        && this.m_cfrConfiguration.EndpointConfigurations[boardStructureEndpointName].Methods.ContainsKey(getConverterBoardSettingsMethodName))
      {
        methodName = this.m_cfrConfiguration.EndpointConfigurations[boardStructureEndpointName].Methods[getConverterBoardSettingsMethodName];
      }
      return this.WebServiceCall(methodName, request, this.m_cfrConfiguration.BoardStructureXsd);
    }
    public CfrWebserviceResponse SendRequest(string methodName, string request)
    {
      return WebServiceCall(methodName, request, m_cfrConfiguration.BoardStructureXsd);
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
