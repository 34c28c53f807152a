/*
 * Declares the settings a client needs to reach remote services. For each service area (board
 * structure, field report, installed base, selection lists) it gives an endpoint URI, a schema
 * string and the names of its operations. It also carries a client name, a security token and a
 * keyed map of per-endpoint configurations. The second interface groups one endpoint's name, URI,
 * schema and method names. UpdateConfiguration is the only member that takes input.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.Configuration
{
    public interface ICommonFieldReportConfigurationProvider
    {
        /// <summary>
        /// Each method-name property pairs a service-area prefix with one operation. The URI and
        /// schema properties for that area sit alongside in alphabetical order.
        /// </summary>
        string BoardStructure_getBoardCabinetConfigListMethodName { get; }
        string BoardStructure_getBoardSettingsMethodName { get; }
        string BoardStructure_getProductCabinetListMethodName { get; }
        string BoardStructure_getVersionListsMethodName { get; }
        Uri BoardStructureEndpointUri { get; }
        string BoardStructureXsd { get; }
        string Client { get; }
        /// <summary>
        /// Keyed by string; the interface does not say whether the keys equal the EndpointName of
        /// each value.
        /// </summary>
        IDictionary<string, ICfrEndpointConfiguration> EndpointConfigurations { get; }
        string FieldReport_checkAuthenticationMethodName { get; }
        string FieldReport_saveFieldReportMethodName { get; }
        Uri FieldReportEndpointUri { get; }
        string FieldReportXsd { get; }
        string InstalledBase_checkAuthenticationMethodName { get; }
        string InstalledBase_getInstalledBaseInfoMethodName { get; }
        Uri InstalledBaseEndpointUri { get; }
        string InstalledBaseXsd { get; }
        string SecurityToken { get; }
        string SelectionLists_getConverterIndustryListMethodName { get; }
        string SelectionLists_getConverterStatusListMethodName { get; }
        string SelectionLists_getConverterTerminatedUpdateStatusListMethodName { get; }
        string SelectionLists_getMachineApplicationListMethodName { get; }
        string SelectionLists_getMachineConnectionListMethodName { get; }
        string SelectionLists_getMachineMotorTypeListMethodName { get; }
        string SelectionLists_getMachineRetrofitListMethodName { get; }
        string SelectionLists_getProductListMethodName { get; }
        string SelectionLists_getTransformerManufacturingCountryListMethodName { get; }
        string SelectionLists_getTransformerPulseNumberListMethodName { get; }
        string SelectionLists_getTransformerTypeListMethodName { get; }
        Uri SelectionListsEndpointUri { get; }
        string SelectionListsXsd { get; }
        #region Methods

        /// <summary>
        /// Takes an expression evaluator; the interface leaves open which property values it
        /// changes, and whether values read before the call are affected.
        /// </summary>
        void UpdateConfiguration(IExpressionEvaluator evaluator);
        #endregion
    }
    public interface ICfrEndpointConfiguration
    {
        #region Properties

        string EndpointName { get; }
        Uri Uri { get; }
        string Xsd { get; }
        #endregion

        /// <summary>
        /// Unlike the read-only shapes above, this is a concrete Dictionary, so the returned object
        /// itself can have entries added or removed by whoever holds it.
        /// </summary>
        Dictionary<string, string> Methods { get; }
    }
}
