/*
 * Builds and serves per-endpoint web service settings (URI, XSD name and operation method names),
 * reading every value through an expression evaluator. UpdateConfiguration must run first: it
 * stores the evaluator, empties the endpoint dictionary and refills it. A boolean expression picks
 * the source: a list of endpoint objects, or one keyed expression per value. The list source falls
 * back to the keyed expressions when the list is absent or empty. The read-only properties then
 * look up one endpoint by key and select a single field, returning null rather than throwing when
 * it is unavailable.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.Configuration.Providers
{
    /// <summary>
    /// Holds the endpoint dictionary plus the security token and client strings, all replaced on
    /// each UpdateConfiguration call; the getters only read this state and never evaluate
    /// expressions themselves.
    /// </summary>
    public class CommonFieldReportConfigurationProvider : ICommonFieldReportConfigurationProvider
    {
        /// <summary>
        /// Used only to log a warning before a failed load is rethrown.
        /// </summary>
        private readonly IDSLoggerManager m_loggerManager = null;

        public CommonFieldReportConfigurationProvider(IDSLoggerManager loggerManager)
        {
            m_loggerManager = loggerManager;
            // Starts empty, so every getter returns null until UpdateConfiguration has filled the
            // dictionary.
            EndpointConfigurations = new Dictionary<string, ICfrEndpointConfiguration>();
        }

        #region ICommonFieldReportConfigurationProvider

        /// <summary>
        /// Returns null when no board structure endpoint was loaded, which on the keyed path
        /// happens whenever its service URI expression is blank or not a valid absolute URI.
        /// </summary>
        public string BoardStructure_getBoardCabinetConfigListMethodName
        {
            get { return GetEndpointCfg(Constants.BoardStructureKey, ep => ep.Methods[Constants.getBoardCabinetConfigListMethodKey]); }
        }

        public string BoardStructure_getBoardSettingsMethodName
        {
            get { return GetEndpointCfg(Constants.BoardStructureKey, ep => ep.Methods[Constants.getBoardSettingsMethodKey]); }
        }

        public string BoardStructure_getProductCabinetListMethodName
        {
            get { return GetEndpointCfg(Constants.BoardStructureKey, ep => ep.Methods[Constants.getProductCabinetListMethodKey]); }
        }

        public string BoardStructure_getVersionListsMethodName
        {
            get { return GetEndpointCfg(Constants.BoardStructureKey, ep => ep.Methods[Constants.getVersionListsMethodKey]); }
        }

        public Uri BoardStructureEndpointUri
        {
            get { return GetEndpointCfg(Constants.BoardStructureKey, ep => ep.Uri); }
        }

        public string BoardStructureXsd
        {
            get { return GetEndpointCfg(Constants.BoardStructureKey, ep => ep.Xsd); }
        }

        /// <summary>
        /// Set at the start of either load path from the client info object; stays as the empty
        /// string when that object is null or its Client member is null.
        /// </summary>
        public string Client { get; private set; }

        /// <summary>
        /// Keyed by endpoint name; a later entry with the same name replaces an earlier one because
        /// entries are stored with the indexer setter.
        /// </summary>
        public IDictionary<string, ICfrEndpointConfiguration> EndpointConfigurations { get; private set; }

        public string FieldReport_checkAuthenticationMethodName
        {
            get { return GetEndpointCfg(Constants.FieldReportKey, ep => ep.Methods[Constants.checkAuthenticationMethodKey]); }
        }

        public string FieldReport_saveFieldReportMethodName
        {
            get { return GetEndpointCfg(Constants.FieldReportKey, ep => ep.Methods[Constants.saveFieldReportMethodKey]); }
        }

        public Uri FieldReportEndpointUri
        {
            get { return GetEndpointCfg(Constants.FieldReportKey, ep => ep.Uri); }
        }

        public string FieldReportXsd
        {
            get { return GetEndpointCfg(Constants.FieldReportKey, ep => ep.Xsd); }
        }

        public string InstalledBase_checkAuthenticationMethodName
        {
            get { return GetEndpointCfg(Constants.InstalledBaseKey, ep => ep.Methods[Constants.checkAuthenticationMethodKey]); }
        }

        public string InstalledBase_getInstalledBaseInfoMethodName
        {
            get { return GetEndpointCfg(Constants.InstalledBaseKey, ep => ep.Methods[Constants.getInstalledBaseInfoMethodKey]); }
        }

        public Uri InstalledBaseEndpointUri
        {
            get { return GetEndpointCfg(Constants.InstalledBaseKey, ep => ep.Uri); }
        }

        public string InstalledBaseXsd
        {
            get { return GetEndpointCfg(Constants.InstalledBaseKey, ep => ep.Xsd); }
        }

        /// <summary>
        /// Comes from the ad hoc token object first and falls back to a generic token expression,
        /// so it may still end up empty.
        /// </summary>
        public string SecurityToken { get; private set; }

        public string SelectionLists_getConverterIndustryListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getConverterIndustryListMethodKey]); }
        }

        public string SelectionLists_getConverterStatusListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getConverterStatusListMethodKey]); }
        }

        public string SelectionLists_getConverterTerminatedUpdateStatusListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getConverterTerminatedUpdateStatusListMethodKey]); }
        }

        public string SelectionLists_getMachineApplicationListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getMachineApplicationListMethodKey]); }
        }

        public string SelectionLists_getMachineConnectionListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getMachineConnectionListMethodKey]); }
        }

        public string SelectionLists_getMachineMotorTypeListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getMachineMotorTypeListMethodKey]); }
        }

        public string SelectionLists_getMachineRetrofitListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getMachineRetrofitListMethodKey]); }
        }

        public string SelectionLists_getProductListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getProductListMethodKey]); }
        }

        public string SelectionLists_getTransformerManufacturingCountryListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getTransformerManufacturingCountryListMethodKey]); }
        }

        public string SelectionLists_getTransformerPulseNumberListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getTransformerPulseNumberListMethodKey]); }
        }

        public string SelectionLists_getTransformerTypeListMethodName
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Methods[Constants.getTransformerTypeListMethodKey]); }
        }

        public Uri SelectionListsEndpointUri
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Uri); }
        }

        public string SelectionListsXsd
        {
            get { return GetEndpointCfg(Constants.SelectionListsKey, ep => ep.Xsd); }
        }

        /// <summary>
        /// Clears the dictionary before loading, so if a load throws, the dictionary keeps only the
        /// endpoints stored before the failure.
        /// </summary>
        public void UpdateConfiguration(IExpressionEvaluator evaluator)
        {
            if (evaluator == null)
                throw new ArgumentNullException("evaluator");
            // Must be stored before any load helper runs, since every Eval-based helper reads this
            // field.
            m_evalObject = evaluator;

            EndpointConfigurations.Clear();
            // A true result loads from the endpoint list expression; false or any other result
            // goes straight to the keyed expressions.
            if( EnableConfiguration("EnableConfigurationFromCCSP.IsOrderCustomized") )
                UpdateConfigurationFromFile();
            else
                UpdateConfigurationFromCCSP();
        }

        private bool EnableConfiguration(string conditionKey)
        {
            return m_evalObject.EvalSafe<bool>(conditionKey);
        }

        private string Eval(string expressionKey)
        {
            return m_evalObject.EvalSafe<string>(expressionKey);
        }

        /// <summary>
        /// Any failure yields null: a missing key (KeyNotFoundException from the dictionary
        /// indexer), a null entry, or an exception thrown by the selector, such as a lookup of a
        /// method that was never stored.
        /// </summary>
        private string GetEndpointCfg(string endpoint, Func<ICfrEndpointConfiguration, string> selector)
        {
            try
            {
                ICfrEndpointConfiguration ep = EndpointConfigurations[endpoint];
                if (ep == null)
                    return null;

                return selector(ep);
            }
            catch (KeyNotFoundException) { return null; }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Same lookup as the string overload, kept separate so the URI properties can pass a
        /// selector that returns Uri.
        /// </summary>
        private Uri GetEndpointCfg(string endpoint, Func<ICfrEndpointConfiguration, Uri> selector)
        {
            try
            {
                ICfrEndpointConfiguration ep = EndpointConfigurations[endpoint];
                if (ep == null)
                    return null;

                return selector(ep);
            }
            catch (KeyNotFoundException) { return null; }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Returns the raw evaluated object so callers can inspect it dynamically, as the list,
        /// token and client lookups do.
        /// </summary>
        private object GetAdHocOrDefaultEvalResult(string expressionKey)
        {
            return m_evalObject.EvalSafe<object>(expressionKey);
        }

        /// <summary>
        /// Treats the value as required: a null, empty or whitespace-only result throws
        /// ArgumentNullException, whose message is LogMsg1 formatted with the key.
        /// </summary>
        private string GetAdHocOrDefaultEvalResultString(string expressionKey)
        {
            string r = Eval(expressionKey);
            if (String.IsNullOrWhiteSpace(r))
                throw new ArgumentNullException(String.Format(Constants.LogMsg1, expressionKey));

            return r;
        }

        /// <summary>
        /// Treats the value as optional: for example, a result of "   " returns defaultValue, which
        /// is "" when the caller passes nothing.
        /// </summary>
        private string GetDefaultEvalResultString(string expressionKey, string defaultValue = "")
        {
            string r = Eval(expressionKey);
            if (String.IsNullOrWhiteSpace(r))
                return defaultValue;
            return r;
        }

        /// <summary>
        /// Requires a non-blank absolute URI string; a blank string throws ArgumentNullException
        /// from the helper, and a relative or malformed string makes the Uri constructor throw
        /// UriFormatException.
        /// </summary>
        private Uri GetDefaultEvalResultUri(string expressionKey)
        {
            Uri u = new Uri(GetAdHocOrDefaultEvalResultString(expressionKey));
            if (u == null)
                throw new ArgumentNullException(String.Format(Constants.LogMsg2, expressionKey));
            return u;
        }

        /// <summary>
        /// Never throws: a blank result keeps r null and an unparsable one is swallowed by the
        /// catch, so for example "not a uri" returns defaultValue.
        /// </summary>
        private Uri GetUriOrDefault( string expressionKey, Uri defaultValue )
        {
            Uri r = null;
            try { 
                string res = GetDefaultEvalResultString(expressionKey);
                if( !String.IsNullOrWhiteSpace( res ) )
                    r = new Uri( res );
                }
            catch( Exception ) { }

            return ( r != null ? r : defaultValue );
        }

        /// <summary>
        /// Builds the endpoints in a fixed order (installed base, field report, selection lists,
        /// optional board structure), storing each one only after all of its values were read, so
        /// an exception leaves the earlier endpoints in place.
        /// </summary>
        private void UpdateConfigurationFromCCSP()
        {
            try
            {
                CfrEndpointConfiguration endpoint;
                // Token and client are read before any endpoint, so they are already replaced even
                // if a later endpoint read fails.
                SecurityToken = GetSecurityToken();
                Client = GetServiceClient();

                endpoint = new CfrEndpointConfiguration();
                endpoint.EndpointName = Constants.InstalledBaseKey;
                // The URI, the XSD and both method names are required here; a blank value throws
                // and aborts the rest of the load.
                endpoint.Uri = GetDefaultEvalResultUri(Constants.InstalledBaseServiceEndpointKey);
                endpoint.Xsd = GetAdHocOrDefaultEvalResultString(Constants.InstalledBaseXsdKey);
                endpoint.Methods[Constants.checkAuthenticationMethodKey] = GetAdHocOrDefaultEvalResultString(Constants.InstalledBaseCheckAuthenticationMethodNameKey);
                endpoint.Methods[Constants.getInstalledBaseInfoMethodKey] = GetAdHocOrDefaultEvalResultString(Constants.InstalledBaseGetInstalledBaseInfoMethodNameKey);
                EndpointConfigurations[endpoint.EndpointName] = endpoint;

                endpoint = new CfrEndpointConfiguration();
                endpoint.EndpointName = Constants.FieldReportKey;
                // Uses the same required-value rules as the installed base endpoint.
                endpoint.Uri = GetDefaultEvalResultUri(Constants.FieldReportServiceEndpointKey);
                endpoint.Xsd = GetAdHocOrDefaultEvalResultString(Constants.FieldReportXsdKey);
                endpoint.Methods[Constants.checkAuthenticationMethodKey] = GetAdHocOrDefaultEvalResultString(Constants.FieldReportCheckAuthenticationMethodNameKey);
                endpoint.Methods[Constants.saveFieldReportMethodKey] = GetAdHocOrDefaultEvalResultString(Constants.FieldReportSaveFieldReportMethodNameKey);
                EndpointConfigurations[endpoint.EndpointName] = endpoint;

                endpoint = new CfrEndpointConfiguration();
                endpoint.EndpointName = Constants.SelectionListsKey;
                endpoint.Uri = GetDefaultEvalResultUri(Constants.SelectionListsServiceEndpointKey);
                endpoint.Xsd = GetAdHocOrDefaultEvalResultString(Constants.SelectionListsXsdKey);
                endpoint.Methods[Constants.checkAuthenticationMethodKey] = GetAdHocOrDefaultEvalResultString(Constants.SelectionListsCheckAuthenticationMethodNameKey);
                // Country and language method names are required; the selection list methods after
                // them are optional and are stored as "" when their expressions are blank.
                endpoint.Methods[Constants.getCountryListMethodKey] = GetAdHocOrDefaultEvalResultString(Constants.SelectionListsGetCountryListMethodNameKey);
                endpoint.Methods[Constants.getLanguageListMethodKey] = GetAdHocOrDefaultEvalResultString(Constants.SelectionListsGetLanguageListMethodNameKey);
                endpoint.Methods[Constants.getProductListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetProductListMethodNameKey);
                endpoint.Methods[Constants.getConverterStatusListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetConverterStatusListMethodNameKey);
                endpoint.Methods[Constants.getConverterIndustryListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetConverterIndustryListMethodNameKey);
                endpoint.Methods[Constants.getTransformerTypeListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetTransformerTypeListMethodNameKey);
                endpoint.Methods[Constants.getConverterTerminatedUpdateStatusListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetConverterTerminatedUpdateStatusListMethodNameKey);
                endpoint.Methods[Constants.getTransformerPulseNumberListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetTransformerPulseNumberListMethodNameKey);
                endpoint.Methods[Constants.getTransformerManufacturingCountryListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetTransformerManufacturingCountryListMethodNameKey);
                endpoint.Methods[Constants.getMachineApplicationListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetMachineApplicationListMethodNameKey);
                endpoint.Methods[Constants.getMachineMotorTypeListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetMachineMotorTypeListMethodNameKey);
                endpoint.Methods[Constants.getMachineConnectionListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetMachineConnectionListMethodNameKey);
                endpoint.Methods[Constants.getMachineRetrofitListMethodKey] = GetDefaultEvalResultString(Constants.SelectionListsGetMachineRetrofitListMethodNameKey);
                EndpointConfigurations[endpoint.EndpointName] = endpoint;

                // Board structure is optional: a null default means a blank or invalid URI simply
                // skips this endpoint instead of failing the load.
                Uri tmpUri = GetUriOrDefault(Constants.BoardStructureServiceEndpointKey, null);
                if (tmpUri != null)
                {
                    endpoint = new CfrEndpointConfiguration();
                    endpoint.EndpointName = Constants.BoardStructureKey;
                    endpoint.Uri = tmpUri;
                    // Once the URI is present, every other board structure value is optional and
                    // defaults to "".
                    endpoint.Xsd = GetDefaultEvalResultString(Constants.BoardStructureXsdKey);
                    endpoint.Methods[Constants.checkAuthenticationMethodKey] = GetDefaultEvalResultString(Constants.BoardStructureCheckAuthenticationMethodNameKey);
                    endpoint.Methods[Constants.getBoardSettingsMethodKey] = GetDefaultEvalResultString(Constants.BoardStructureGetBoardSettingsMethodNameKey);
                    endpoint.Methods[Constants.getVersionListsMethodKey] = GetDefaultEvalResultString(Constants.BoardStructureGetVersionListsMethodNameKey);
                    endpoint.Methods[Constants.getProductCabinetListMethodKey] = GetDefaultEvalResultString(Constants.BoardStructureGetProductCabinetListMethodNameKey);
                    endpoint.Methods[Constants.getBoardCabinetConfigListMethodKey] = GetDefaultEvalResultString(Constants.BoardStructureGetBoardCabinetConfigListMethodNameKey);
                    EndpointConfigurations[endpoint.EndpointName] = endpoint;
                }
            }
            catch (Exception ex)
            {
                // Logs the inner message, then rethrows with a translated message and keeps the
                // original exception as InnerException.
                m_loggerManager.LogWarning(Constants.LogMsg4, ex.Message);
                throw new Exception(Constants.LogMsg3.Translate(), ex);
            }
        }

        /// <summary>
        /// Expects the endpoints expression to yield an IList&lt;object&gt; with at least one item;
        /// a null value, any other type or an empty list falls back to the keyed expressions.
        /// </summary>
        private void UpdateConfigurationFromFile()
        {
            try
            {
                SecurityToken = GetSecurityToken();
                Client = GetServiceClient();

                dynamic endpoints = GetAdHocOrDefaultEvalResult(Constants.EndpointsKey);
                // The null and type checks run first, so Count is only bound dynamically on a
                // value that is already known to be a list.
                if (endpoints != null && endpoints is IList<object> && endpoints.Count > 0)
                {
                    using (var i = ((IList<object>)endpoints).GetEnumerator())
                    {
                        while (i.MoveNext())
                        {
                            // Items are stored in list order, so a later item with the same
                            // EndpointName overwrites an earlier one.
                            ProcessEndpointConfiguration(i.Current);
                        }
                    }
                }
                else
                {
                    // A failure inside the fallback is logged and wrapped there, then caught again
                    // below, so it is logged twice and nested two levels deep.
                    UpdateConfigurationFromCCSP();
                }
            }
            catch (Exception ex)
            {
                // Also catches runtime binder failures from ProcessEndpointConfiguration, for
                // example when an item lacks one of the members it reads.
                m_loggerManager.LogWarning(Constants.LogMsg4, ex.Message);
                throw new Exception(Constants.LogMsg3.Translate(), ex);
            }
        }

        /// <summary>
        /// Binds each member of the item at runtime: EndpointName, Xsd and Methods are read, and
        /// Uri must be a string the Uri constructor accepts as an absolute URI, or the call throws.
        /// </summary>
        private void ProcessEndpointConfiguration(dynamic endpoint)
        {
            CfrEndpointConfiguration ep = new CfrEndpointConfiguration();
            ep.EndpointName = endpoint.EndpointName;
            ep.Uri = new Uri(endpoint.Uri);
            ep.Xsd = endpoint.Xsd;
            // Each element enumerated from Methods is used both as the stored key and as the index
            // into Methods to fetch the method name.
            foreach (var m in endpoint.Methods)
            {
                ep.Methods[m] = endpoint.Methods[m];
            }
            EndpointConfigurations[ep.EndpointName] = ep;
        }

        /// <summary>
        /// Falls back in two steps: the SecurityToken member of the ad hoc object, then the generic
        /// token expression, which yields "" when it too is blank.
        /// </summary>
        private string GetSecurityToken()
        {
            string token = String.Empty;
            dynamic tokenInfo = GetAdHocOrDefaultEvalResult(Constants.SecurityTokenKey);
            // A non-null object without a SecurityToken member makes the runtime binder throw, and
            // the calling load method wraps that failure.
            if (tokenInfo != null)
                token = tokenInfo.SecurityToken ?? String.Empty;
            if (String.IsNullOrWhiteSpace(token))
                token = GetDefaultEvalResultString(Constants.GenericSecurityTokenKey);
            return token;
        }

        /// <summary>
        /// Unlike the token, the client has no generic fallback expression, so a missing or null
        /// value gives the empty string.
        /// </summary>
        private string GetServiceClient()
        {
            string client = String.Empty;
            dynamic clientInfo = GetAdHocOrDefaultEvalResult(Constants.ClientInfoKey);
            if (clientInfo != null)
                client = clientInfo.Client ?? String.Empty;
            return client;
        }


        #endregion
        
        /// <summary>
        /// Assigned only in UpdateConfiguration; until then it is null and any Eval-based helper
        /// would fail.
        /// </summary>
        private IExpressionEvaluator m_evalObject = null;
    }
}
