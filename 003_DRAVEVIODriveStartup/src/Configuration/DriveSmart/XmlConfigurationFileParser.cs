/*
 * Reads an XML parameter file into a flat list of configuration items. It starts with the items
 * decoded from the file's TypeCode parameter, then adds items for localized parameters, plain
 * typed parameters, download parameters and scalar functions, in that order. ParseFile runs the
 * whole process: it can validate the file against a schema, binds the "ds" prefix to the root
 * namespace, and passes each XPath result set to one of two per-node loops. Both loops add to one
 * shared list through AddConfigurationChange, and GetConfiguration returns that list unchanged. A
 * bad single parameter is logged and skipped, but a missing type code or a failed validation stops
 * the parse.
 */
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CoreLibExtensions = Core.Lib.Extensions.Extensions;

namespace DRAVEVIO.DriveStartup.Configuration.DriveSmart
{
    public class XmlConfigurationFileParser : IConfigurationFileParser, IConfigurationProvider
    {
        private readonly IConfigurationItemFactory _configItemFactory;
        private readonly IConfigurationOptionsProvider _configurationOptionsProvider;
        /// <summary>
        /// The result list that ParseFile fills and GetConfiguration returns. Both return this same
        /// instance, so the next ParseFile clears what an earlier caller still holds.
        /// </summary>
        private readonly List<ConfigurationItem> _configurationChanges;
        private readonly IDSLoggerManager _logger;
        private readonly ISchemaUtils _schemaUtils;
        private readonly ITypeCodeDecoder _typeCodeDecoder;
        /// <summary>
        /// Set again by every ParseFile call. GetLocalizationNode and GetValueNode depend on it, so
        /// they only work after ParseFile has loaded a document.
        /// </summary>
        private XmlNamespaceManager _xmlNamespaceManager;

        #region====================================================CONSTRUCTORS====================================================
        public XmlConfigurationFileParser(IConfigurationOptionsProvider configOptionsProvider, ITypeCodeDecoder typeCodeEncoder, IConfigurationItemFactory configItemFactory, IDSLoggerManager loggerManager, ISchemaUtils schemaUtils)
        {
            CoreLibExtensions.CheckNotNull(new
            {
                DriveSmartConfigurationOptionsProvider = configOptionsProvider,
                ConfigurationTypeDecoder = typeCodeEncoder,
                ConfigurationItemFactory = configItemFactory
            });
            this._configurationOptionsProvider = configOptionsProvider;
            this._typeCodeDecoder = typeCodeEncoder;
            this._configItemFactory = configItemFactory;
            this._configurationChanges = new List<ConfigurationItem>();
            this._logger = loggerManager;
            this._schemaUtils = schemaUtils;
        }
        #endregion====================================================CONSTRUCTORS====================================================

        #region====================================================PROPERTIES=====================================================
        /// <summary>
        /// Defaults to false, in which case ParseFile loads the file without a schema check.
        /// </summary>
        public bool ValidateWithSchema { get; set; }
        #endregion====================================================PROPERTIES=====================================================

        #region====================================================METHODS====================================================
        #region =========================================IConfigurationFileParser=========================================
        public IEnumerable<ConfigurationItem> ParseFile(string fileName)
        {
            this._configurationChanges.Clear();
            // Validation runs before the load, so a file that fails the schema throws before any
            // item is collected.
            if (this.ValidateWithSchema)
            {
                this.ValidateFile(fileName);
            }

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(fileName);
            this._xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            // XPath cannot match elements in a default namespace by their bare names, so every
            // query uses "ds" bound to the root element's namespace.
            _xmlNamespaceManager.AddNamespace("ds", xmlDocument.DocumentElement.NamespaceURI);
            XmlNode xmlNode = xmlDocument.SelectSingleNode("//ds:Parameter[@Name ='TypeCode']", _xmlNamespaceManager);
            if (xmlNode == null)
            {
                throw new InvalidConfigurationFileException("File doesn't contain type code!");
            }

            // Covers a TypeCode parameter element that has no children. The decoder below receives
            // the text of whatever its first child is.
            if (xmlNode.FirstChild == null)
            {
                throw new InvalidConfigurationFileException("File doesn't contain type code!");
            }

            // The decoded type-code items go in first. Later steps add to them, and the option
            // branch in ProcessDriveSmartParameters can remove some of them.
            _configurationChanges.AddRange(_typeCodeDecoder.Decode(xmlNode.FirstChild.InnerText));
            // Parameters with a Value child take the option lookup path. The next query takes only
            // parameters without Value that carry an IntegerValue, RealValue or StringValue, so
            // the two ParameterList sets do not overlap.
            XmlNodeList localizedParameters = xmlDocument.SelectNodes("//ds:ParameterList/ds:Parameter[ds:Value]", _xmlNamespaceManager);
            ProcessDriveSmartParameters(localizedParameters);
            XmlNodeList nonLocalizedParameters = xmlDocument.SelectNodes("//ds:ParameterList/ds:Parameter[not(ds:Value)][ds:IntegerValue or ds:RealValue or ds:StringValue]", _xmlNamespaceManager);
            ProcessDriveSmartNonLocalizationParameters(nonLocalizedParameters);
            XmlNodeList downloadParameters = xmlDocument.SelectNodes("//ds:ParameterDownload/ds:Parameter[ds:Value]", _xmlNamespaceManager);
            ProcessDriveSmartNonLocalizationParameters(downloadParameters);
            // Selects whole ScalarFunction nodes, not their inner parameters. GetValueNode then
            // looks for a value element directly under each function.
            XmlNodeList scalarFunctions = xmlDocument.SelectNodes("//ds:ScalarFunctionsList/ds:ScalarFunction[ds:Parameters/ds:Parameter[ds:Value]]", _xmlNamespaceManager);
            ProcessDriveSmartNonLocalizationParameters(scalarFunctions);
            // AddConfigurationChange only appends, so two sections that produce the same name
            // leave duplicate entries.
            return (IEnumerable<ConfigurationItem>)_configurationChanges;
        }

        public IEnumerable<ConfigurationItem> GetConfiguration()
        {
            return _configurationChanges;
        }
        #endregion =========================================IConfigurationFileParser=========================================

        /// <summary>
        /// Every item is built by the factory from an id and a raw string, and the unit is set
        /// afterwards. Passing no unit leaves Unit null.
        /// </summary>
        private void AddConfigurationChange(string id, string value, string unitSymbol = null)
        {
            ConfigurationItem configurationItem = null;

            this._logger.DebugLog("Parser -> Add:[" + id + "][" + value + "] in UI");
            configurationItem = _configItemFactory.CreateItem(id, value);
            configurationItem.Unit = unitSymbol;

            _configurationChanges.Add(configurationItem);
        }
        #endregion====================================================METHODS====================================================

        #region================================================PRIVATE METHODS================================================
        private void ProcessDriveSmartParameters(XmlNodeList driveSmartParameters)
        {
            foreach (XmlNode driveSmartParameter in driveSmartParameters)
            {
                try
                {
                    XmlNode xmlNode = GetLocalizationNode(driveSmartParameter);
                    if (xmlNode == null)
                    {
                        this._logger.LogWarning("Missing configid element for parameter:" + driveSmartParameter.OuterXml);
                        continue;
                    }

                    string value;
                    // Precedence is the Code attribute, then the Value attribute, then the element
                    // text. For example, <LocalizationState Value="3"/> yields "3".
                    if (xmlNode.Attributes["Code"] != null)
                    {
                        value = xmlNode.Attributes["Code"].InnerText;
                    }
                    else if (xmlNode.Attributes["Value"] != null)
                    {
                        value = xmlNode.Attributes["Value"].InnerText;
                    }
                    else
                    {
                        value = xmlNode.InnerText;
                    }

                    // A parameter without a Name attribute throws here. The catch below logs it
                    // and moves on to the next parameter.
                    string name = driveSmartParameter.Attributes["Name"].InnerText;
                    string value2 = null;
                    // Without a ConfigID the parameter is stored under its own Name with the raw
                    // value, and no option lookup happens.
                    if (!driveSmartParameter.GetAttributeValue("ConfigID", out value2))
                    {
                        AddConfigurationChange(name, value);
                        continue;
                    }

                    // The option id is a fixed prefix followed by the ConfigID text. If no option
                    // matches, that composed id is stored with the raw value.
                    string optionId = "098ea6e2-5181-41b8-b41f-41dc01a<6>==" + value2;
                    ConfigurationOption configurationOption = _configurationOptionsProvider.GetOption(optionId);
                    if (configurationOption == null)
                    {
                        AddConfigurationChange(optionId, value);
                        continue;
                    }

                    // Matches on the option value's Value, not its Name. For example, an option
                    // with values {Name "A", Value "1"} and {Name "B", Value "2"} and a code of
                    // "2" selects the second one.
                    ConfigurationOptionValue configurationOptionValue = configurationOption.PosibleValues.FirstOrDefault(optionValue => optionValue.Value == value);
                    if (configurationOptionValue == null)
                    {
                        this._logger.LogWarning("Can't find configuration value for code '{0}' for option '{1}'", new object[2] { value, configurationOption });
                        continue;
                    }

                    // Removes any earlier item named with the composed option id, such as one from
                    // the type code. The item added next is named after the matched value, in the
                    // example above "B" with value "2".
                    _configurationChanges.RemoveAll(item => item.Name == optionId);
                    AddConfigurationChange(configurationOptionValue.Name, configurationOptionValue.Value);
                }
                catch (Exception ex)
                {
                    this._logger.LogError(ex.ToString() + " -> Skipping import of parameter: " + driveSmartParameter.OuterXml);
                }
            }
        }

        private XmlNode GetLocalizationNode(XmlNode parameterNode)
        {
            // LocalizationOptions takes precedence. LocalizationState is used only when no
            // LocalizationOptions child exists.
            return parameterNode.SelectSingleNode("ds:LocalizationOptions", this._xmlNamespaceManager) ?? parameterNode.SelectSingleNode("ds:LocalizationState", this._xmlNamespaceManager);
        }

        private void ProcessDriveSmartNonLocalizationParameters(XmlNodeList driveSmartParameters)
        {
            foreach (XmlNode driveSmartParameter in driveSmartParameters)
            {
                try
                {
                    XmlNode xmlNode = this.GetValueNode(driveSmartParameter);
                    if (xmlNode == null)
                    {
                        this._logger.LogWarning("Missing configid element for parameter:" + driveSmartParameter.OuterXml);
                        continue;
                    }

                    string value = xmlNode.InnerText;
                    string name = driveSmartParameter.Attributes["Name"].InnerText;
                    // Unit is optional. When it is absent, the item's Unit stays null.
                    XmlAttribute xmlAttribute = driveSmartParameter.Attributes["Unit"];
                    string unitSymbol = ((xmlAttribute != null) ? xmlAttribute.InnerText : null);
                    AddConfigurationChange(name, value, unitSymbol);
                }
                catch (Exception ex)
                {
                    this._logger.LogError(ex.ToString() + " -> Skipping import of parameter: " + driveSmartParameter.OuterXml);
                }
            }
        }

        private XmlNode GetValueNode(XmlNode parameterNode)
        {
            // The union selects the first matching child in document order, so if a node has more
            // than one value type, the earliest one wins.
            return parameterNode.SelectSingleNode("ds:IntegerValue|ds:RealValue|ds:StringValue", this._xmlNamespaceManager);
        }

        private void ValidateFile(string parameterFileName)
        {
            try
            {
                // GetDriveSmartSchemaPath is called with null here.
                this._schemaUtils.Validate(parameterFileName, FileUtils.GetDriveSmartSchemaPath(null));
            }
            catch (Exception ex)
            {
                // Any validation exception, including one for an unreadable file, is rethrown as
                // InvalidConfigurationFileException carrying the file name and the original
                // message.
                throw new InvalidConfigurationFileException(string.Format("File doesn't validate to schema {0} {1}", System.IO.Path.GetFileName(parameterFileName), ex.Message));
            }
        }
        #endregion================================================PRIVATE METHODS================================================
    }
}
