using System;
using System.Linq;
using System.Text.RegularExpressions;

using Core.Lib.BaseClass;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.Model.Parameters;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Parameters
{
    /// <summary>
    /// Implements <see cref="IParameterFactory"/>.
    /// </summary>
    public class ParameterFactory : IParameterFactory
    {
        #region Fields

        /// <summary>
        /// <see cref="IDisplayFormatValueConverter"/>
        /// </summary>
        protected readonly IDisplayFormatValueConverter m_displayFormatConverter;

        /// <summary>
        /// <see cref="IDisplayFormatEnumResolver"/>
        /// </summary>
        protected readonly IDisplayFormatEnumResolver m_displayFormatEnumResolver;

        /// <summary>
        /// <see cref="DisplayUnitFactory"/>
        /// </summary>
        protected readonly DisplayUnitFactory m_displayUnitFactory;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Create an instance of <see cref="ParameterFactory"/>.
        /// </summary>
        /// <param name="displayFormatConverter"><see cref="IDisplayFormatValueConverter"/></param>
        /// <param name="displayFormatEnumResolver"><see cref="IDisplayFormatEnumResolver"/></param>
        public ParameterFactory(IDisplayFormatValueConverter displayFormatConverter, IDisplayFormatEnumResolver displayFormatEnumResolver)
        {
            m_displayFormatConverter = displayFormatConverter;
            m_displayFormatEnumResolver = displayFormatEnumResolver;
            m_displayUnitFactory = new DisplayUnitFactory(m_displayFormatEnumResolver);
        }

        #endregion // Constructors

        #region Implementation of IParameterFactory

        /// <summary>
        /// <see cref="IParameterFactory.CreateParameter(IChannelInfo, FormattedValue, DriveParameterAttributes, IParameter, string, IDisplayFormatDecoder)"/>
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <param name="defaultParameter"></param>
        /// <param name="defaultValue"></param>
        /// <param name="decoder"></param>
        /// <returns></returns>
        public IParameter CreateParameter(IChannelInfo channel, FormattedValue value, DriveParameterAttributes attributes, IParameter defaultParameter, string defaultValue, IDisplayFormatDecoder decoder = null)
        {
            if (channel == null)
            {
                return null;
            }

            if (value == null)
            {
                return null;
            }

            if (attributes == null)
            {
                return null;
            }

            // The Empty attributes mark a channel that has not yet read the attributes. Returning
            // null lets the caller try again later instead of building a parameter without limits.
            if (attributes == DriveParameterAttributes.Empty)
            {
                // channel is online but has not yet read the parameter attributes; so wait
                return null;
            }

            if (channel.ChannelStatus == ChannelStatus.Disconnected)
            {
                // channel is disconnected so no way to determine the parameter attributes
                return null;
            }

            Parameter parameter;
            if (string.IsNullOrWhiteSpace(attributes.Description))
            {
                // no address in the attributes; create an actual parameter using the default parameter
                parameter = defaultParameter as Parameter;
            }
            else
            {
                parameter = CreateParameterInstance(attributes.Description);
            }

            // Parameter.Empty is returned for a description that fails to parse, and may be the
            // default parameter; a new empty parameter takes its place, so the properties below
            // are not written into the shared instance.
            if (parameter == Parameter.Empty)
            {
                parameter = new Parameter(0, 0, string.Empty);
            }

            // Only a missing or non-Parameter default parameter stops here.
            if (parameter == null)
            {
                return null;
            }

            if (attributes.PossibleValues != null)
            {
                // The enum wrapper is built from the parsed parameter before any properties are
                // assigned. All later assignments go to the wrapper, so they are not lost.
                parameter = new EnumParameter(parameter, attributes.PossibleValues);
            }

            var displayUnit = (DisplayUnit)value.DisplayUnit;
            // Only the numeric display format is passed to the converter. GetDisplayableValue
            // receives it in its displayDecimals argument.
            int displayFormat = (int)displayUnit.DisplayFormat;

            // assign the parameter properties
            parameter.FormattedValue = value.Clone() as FormattedValue;
            parameter.Readable = attributes.IsReadable;
            parameter.Writeable = attributes.IsWriteable;
            parameter.DataType = attributes.CanonicalType;
            parameter.ParameterDisplayFormat = GetParameterDisplayFormat(channel, displayUnit);
            parameter.DisplayFormatDescription = displayUnit.DisplayFormatDescription;
            // Min and Max are decoded through the same display format as the value, so the limits
            // appear in the same notation. An explicit decoder takes precedence over the channel's
            // decoder.
            parameter.Min = GetDisplayableValue(attributes.MinValue, decoder ?? channel.DisplayFormatDecoder, displayFormat,
                                                attributes.CanonicalType, value.DataItem);
            parameter.Max = GetDisplayableValue(attributes.MaxValue, decoder ?? channel.DisplayFormatDecoder, displayFormat,
                                                attributes.CanonicalType, value.DataItem);

            // Set default value
            if (!string.IsNullOrEmpty(defaultValue))
            {
                parameter.DefaultValue = defaultValue;
            }

            // The board identifier is filled in only when the parsed address carries none. A
            // default parameter's board wins over one built from the channel and node numbers.
            if (string.IsNullOrEmpty(parameter.Address.BoardIdentyfier))
            {
                if (defaultParameter != null && defaultParameter.Address != null)
                {
                    parameter.Address.BoardIdentyfier = defaultParameter.Address.BoardIdentyfier;
                }
                else
                {
                    OpcBoardIdentyfier opcBoardIdentyfier = new OpcBoardIdentyfier(channel.ChannelNumber, channel.NodeNumber);
                    parameter.Address.BoardIdentyfier = opcBoardIdentyfier.ToString();
                }
            }

            // A channel already set on the parameter is kept. Otherwise the default parameter's
            // channel takes precedence over the calling channel, even when that channel is null;
            // the shared Parameter.Empty carries no channel, so the calling channel is used then.
            if (parameter.Channel == null)
            {
                if (defaultParameter != null && defaultParameter != Parameter.Empty)
                {
                    parameter.Channel = defaultParameter.Channel;
                }
                else
                {
                    parameter.Channel = channel;
                }
            }

            return parameter;
        }

        /// <summary>
        /// <see cref="IParameterFactory.CreateParameter(IChannelInfo, ParameterViewModel)"/>
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public IParameter CreateParameter(IChannelInfo channel, ParameterViewModel model)
        {
            if (channel == null)
            {
                return null;
            }

            if (model == null)
            {
                return null;
            }

            if (channel.ChannelStatus == ChannelStatus.Disconnected)
            {
                return null;
            }

            Parameter parameter = new Parameter(model.Group, model.Index, model.Name);

            // Selectable values are attached only when the model marks the parameter as a list and
            // actually supplies values. Each value is stored as text with its name.
            if (model.Parameter.IsList && model.ValueList != null)
            {
                EnumValue[] enumValues = model.ValueList.Select(item => new EnumValue(item.Value.ToString(), item.Name)).ToArray();
                parameter = new EnumParameter(parameter, enumValues);
            }

            DisplayUnit displayUnit = (DisplayUnit)m_displayUnitFactory.Create(model.Parameter.NativeDataType, model.Parameter.DisplayDecimals);
            FormattedValue newValue = new FormattedValue(displayUnit, model.Value, model.ValueAsObject);

            parameter.FormattedValue = newValue.Clone() as FormattedValue;
            // A locked parameter is treated as not readable, and a read-only one as not writeable.
            parameter.Readable = !model.IsLocked;
            parameter.Writeable = !model.IsReadOnly;
            // The data type falls back to double when the display unit does not supply one.
            parameter.DataType = displayUnit.DataType ?? typeof(double);
            parameter.ParameterDisplayFormat = GetParameterDisplayFormat(channel, displayUnit);
            parameter.DisplayFormatDescription = displayUnit.DisplayFormatDescription;
            parameter.Min = model.Min;
            parameter.Max = model.Max;
            parameter.DefaultValue = model.Default;
            parameter.Unit = model.Unit;

            if (string.IsNullOrEmpty(parameter.Address.BoardIdentyfier))
            {
                OpcBoardIdentyfier opcBoardIdentyfier = new OpcBoardIdentyfier(channel.ChannelNumber, channel.NodeNumber);
                parameter.Address.BoardIdentyfier = opcBoardIdentyfier.ToString();
            }

            if (parameter.Channel == null)
            {
                parameter.Channel = channel;
            }

            return parameter;
        }

        /// <summary>
        /// <see cref="IParameterFactory.FromName(string, DriveLanguageEnum, string)"/>
        /// </summary>
        /// <param name="fullName"></param>
        /// <param name="driveLanguage"></param>
        /// <param name="languageId"></param>
        /// <returns></returns>
        public IParameter FromName(string fullName, DriveLanguageEnum driveLanguage, string languageId)
        {
            // CreateParameterInstance returns Parameter.Empty when the text does not match. The
            // language settings are then not assigned to that shared instance.
            Parameter parameter = CreateParameterInstance(fullName);
            if (parameter != Parameter.Empty)
            {
                parameter.DriveLanguage = driveLanguage;
                parameter.LanguageId = languageId;
            }
            return parameter;
        }

        /// <summary>
        /// <see cref="IParameterFactory.FromName(string)"/>
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public IParameter FromName(string fullName)
        {
            return CreateParameterInstance(fullName);
        }

        /// <summary>
        /// <see cref="IParameterFactory.FromNameAndChannel(IChannelInfo, string)"/>
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public IParameter FromNameAndChannel(IChannelInfo channel, string fullName)
        {
            // When a channel is given, its board identifier is prefixed to the name, so the parsed
            // address points at that board. With a null channel, the name is parsed as it stands.
            Parameter parameter = channel != null ? CreateParameterInstance(channel.ToBoardIdentifier() + fullName) : CreateParameterInstance(fullName);
            if (parameter != Parameter.Empty)
            {
                parameter.Channel = channel;
            }
            return parameter;
        }

        #endregion // Implementation of IParameterFactory

        #region Private methods

        private string GetDisplayableValue(double value, IDisplayFormatDecoder decoder, int displayDecimals, Type type, Core.Lib.Interface.IDataItem dataItem)
        {
            // Don't return anything if the value didn't get set
            if (double.IsNaN(value))
            {
                return string.Empty;
            }

            // The value is rounded before decoding so that the displayed limit follows
            // ValueUtils.Round.
            value = ValueUtils.Round(value);
            return ((FormattedValue)m_displayFormatConverter.Decode(decoder, displayDecimals, type, value, dataItem)).Value;
        }

        /// <summary>
        /// Create an instance of <see cref="Parameter"/> from the supplied string or if not possible, an instance of <see cref="Parameter.Empty"/>
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private Parameter CreateParameterInstance(string str)
        {
            // Text that fails the address-with-unit pattern yields Parameter.Empty, never null.
            // Callers therefore do not need a null check.
            Match match = DrivePatternDefinitions.ParameterAddressWithUnitValidator.Match(str);
            if (!match.Success)
            {
                return Parameter.Empty;
            }

            var parameterAddress = DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.ParameterAddress.Parse(str);

            string name = string.Empty;
            string unit = string.Empty;
            // A result of 0 (marker at the very start) or -1 (marker absent) takes the pattern
            // groups. Only a marker after the first character uses the manual split below.
            if (str.IndexOf(Resources.Resources.HashTagBraceHashTag) <= 0)
            {
                // name and unit are taken from the pattern groups
                name = match.Groups[DrivePatternDefinitions.Groups.Name].Value.TrimStart(':').Trim();
                unit = match.Groups[DrivePatternDefinitions.Groups.Unit].Value.Trim();
            }
            else
            {
                // the part behind the first colon holds the name followed by the unit in brackets
                string temp = str.Substring(str.IndexOf(':') + 1);
                int lastBracket = temp.LastIndexOf('[');
                int unitStart = temp.IndexOf('[', 0, lastBracket + 1);
                name = temp.Substring(0, unitStart).Trim();
                unitStart++;
                unit = temp.Substring(unitStart, temp.LastIndexOf(']') - unitStart).Trim();
            }

            return new Parameter(parameterAddress, name) { Unit = unit };
        }

        private ParameterDisplayFormat GetParameterDisplayFormat(IChannelInfo channel, DisplayUnit displayUnit)
        {
            // The resolver depends on the channel, so the same display unit can map to different
            // display formats on different drives.
            IParameterDisplayValueDataTypeResolver resolver = ParameterDisplayValueDataTypeResolverFactory.GetDisplayDataTypeResolver(channel);
            return resolver.ResolveType(displayUnit);
        }

        #endregion
    }
}
