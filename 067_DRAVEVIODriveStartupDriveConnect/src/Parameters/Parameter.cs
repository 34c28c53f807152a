namespace DRAVEVIO.DriveStartup.DriveConnectivity.Parameters
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
    using DRAVEVIO.Model.Parameters;
    using Api;
    using Core.Lib.Extensions;
    using System;
    using System.Globalization;
    using System.Linq;
    /// <summary>
    ///     Represents a drive parameter.
    ///     It describes a pair - drive address and value. 
    /// </summary>
    public partial class Parameter : IParameter, ICloneable, IFormattable
    {
        /// <summary>
        ///     Empty instance of a parameter.
        /// </summary>
        public static readonly Parameter Empty;

        FormattedValue formattedValue;
        string parameterValue;
        ParameterAddress address;
        IChannelInfo channel;
        Type dataType;
        string defaultValue;
        string description;
        string displayFormatDescription;
        DriveLanguageEnum driveLanguage;
        string languageId;
        string max;
        string min;
        string name;
        ParameterDisplayFormat parameterDisplayFormat;

        bool readable;
        string unit;
        bool valueInitialized;
        bool writeable;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Parameter"/> class from a set of input data.
        /// </summary>
        /// <param name="address">The parameter address. That is identification of a drive parameter.</param>
        /// <param name="name">The parameter name.</param>
        /// <param name="driveLanguage">Drive language</param>
        /// <param name="languageId">Language id</param>
        public Parameter(ParameterAddress address, string name, DriveLanguageEnum driveLanguage, string languageId)
        {
            // Initialize properties
            Init();

            // Address
            Address = address;

            // Name
            Name = name;

            // DriveLanguage
            DriveLanguage = driveLanguage;

            // LanguageId
            LanguageId = languageId;
        }

        /// <summary>
        ///     A parameter named by its group and index, with no board.
        /// </summary>
        public Parameter(int groupNumber, int index, string name)
            : this(new ParameterAddress(groupNumber, index, null), name)
        {
        }

        public Parameter(ParameterAddress address, string name)
            : this(address, name, DriveLanguageEnum.NotSelected, string.Empty)
        {
        }

        /// <summary>
        ///     A copy of another parameter, for the kinds of parameter that add to it (enumerations, bit sets).
        /// </summary>
        protected Parameter(Parameter source)
        {
            formattedValue = source.formattedValue;
            parameterValue = source.parameterValue;
            address = source.address;
            channel = source.channel;
            dataType = source.dataType;
            defaultValue = source.defaultValue;
            description = source.description;
            displayFormatDescription = source.displayFormatDescription;
            driveLanguage = source.driveLanguage;
            languageId = source.languageId;
            max = source.max;
            min = source.min;
            name = source.name;
            parameterDisplayFormat = source.parameterDisplayFormat;
            readable = source.readable;
            unit = source.unit;
            valueInitialized = source.valueInitialized;
            writeable = source.writeable;
            Scaling = source.Scaling;
        }

        /// <summary>
        ///     Every text of a new parameter starts empty rather than null.
        /// </summary>
        private void Init()
        {
            parameterValue = string.Empty;
            defaultValue = string.Empty;
            description = string.Empty;
            displayFormatDescription = string.Empty;
            max = string.Empty;
            min = string.Empty;
            unit = string.Empty;
        }

        /// <summary>
        ///     Gets or sets the parameter address. That is identification of a drive parameter.
        /// </summary>
        public ParameterAddress Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        /// <summary>
        ///     Parameter channel identification.
        /// </summary>
        public IChannelInfo Channel
        {
            get
            {
                return channel;
            }
            set
            {
                channel = value;
            }
        }

        /// <summary>
        /// The data type of the parameter.
        /// </summary>
        public Type DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                dataType = value;
            }
        }

        /// <summary>
        ///     Gets or sets the default value of the parameter.
        ///     It is empty string if the parameter does not have a default value.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        ///     A parameter description.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Display format decsription. Binary description for binary parameters and boolean parameters.
        /// </summary>
        public string DisplayFormatDescription
        {
            get
            {
                return displayFormatDescription;
            }
            set
            {
                displayFormatDescription = value;
            }
        }

        /// <summary>
        ///     The language of the drive. The parameter is polymorphic depending this.
        /// </summary>
        public DriveLanguageEnum DriveLanguage
        {
            get
            {
                return driveLanguage;
            }
            set
            {
                driveLanguage = value;
            }
        }

        /// <summary>
        ///     Gets or sets the parameter value.
        /// </summary>
        public FormattedValue FormattedValue
        {
            get
            {
                return formattedValue;
            }
            set
            {
                formattedValue = value;

                if (formattedValue != null)
                {
                    // Routing through the Value setter keeps Value in step with FormattedValue and
                    // marks the value as initialized, even when the formatted value is null.
                    Value = formattedValue.Value;
                }
                else
                {
                    // A null FormattedValue still sets ValueInitialized to true, so a cleared
                    // value is not the same as one that was never set.
                    Value = null;
                }
            }
        }

        /// <summary>
        ///     Returns value that tels me if parameter has address other name it is IOConfig parameter
        /// </summary>
        public Boolean HasAddress
        {
            get
            {
                // All three parts must be present; a parameter with group 0, index 0 or no board
                // identifier is treated as having no drive address.
                return Address.GroupNumber != 0 && Address.Index != 0 && !String.IsNullOrEmpty(Address.BoardIdentyfier);
            }
        }

        /// <summary>
        /// Language id
        /// </summary>
        public string LanguageId
        {
            get
            {
                return languageId;
            }
            set
            {
                languageId = value;
            }
        }

        /// <summary>
        /// The maximal possible Value of the parameter.
        /// </summary>
        public string Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }

        /// <summary>
        /// The minimal possible Value of the parameter.
        /// </summary>
        public string Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
            }
        }

        /// <summary>
        ///     Gets or sets the parameter name.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// ParameterDisplayFormat
        /// </summary>
        public ParameterDisplayFormat ParameterDisplayFormat
        {
            get
            {
                return parameterDisplayFormat;
            }
            set
            {
                parameterDisplayFormat = value;
            }
        }

        /// <summary>
        /// Boolean flag. The parameter can be read.
        /// Always true for drive parameters. 
        /// I/O configuration parameter it depends on the I/O configuration.
        /// </summary>
        public bool Readable
        {
            get
            {
                return readable;
            }
            set
            {
                readable = value;
            }
        }

        /// <summary>
        /// Gets or sets the scaling.
        /// </summary>
        public string Scaling { get; set; }

        /// <summary>
        ///     Gets or sets the parameter units.
        /// </summary>
        public string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
            }
        }

        /// <summary>
        ///     Gets the parameter value.
        /// </summary>
        public string Value
        {
            get
            {
                return parameterValue;
            }
            set
            {
                parameterValue = value;
                // Any assignment, including null, counts as initialization; ValueInitialized never
                // goes back to false, since its setter is private and only called here.
                ValueInitialized = true;
            }
        }

        /// <summary>
        /// Value initialized
        /// </summary>
        public bool ValueInitialized
        {
            get
            {
                return valueInitialized;
            }
            private set
            {
                valueInitialized = value;
            }
        }

        /// <summary>
        /// Boolean flag. The parameter can be written.
        /// Always true for drive parameters. 
        /// I/O configuration parameter it depends on the I/O configuration.
        /// </summary>
        public bool Writeable
        {
            get
            {
                return writeable;
            }
            set
            {
                writeable = value;
            }
        }

        /// <summary>
        /// Converts io parameter address to the drive address.
        /// </summary>
        /// <returns></returns>
        public ParameterAddress GetDriveAddress()
        {
            // The board type comes from Channel, so Channel must be set before this call, or it
            // throws. Group and index are copied from Address unchanged.
            return new ParameterAddress(Address.GroupNumber, Address.Index, Channel.BoardType);
        }

        /// <summary>
        /// Create a parameter copy.
        /// </summary>
        /// <returns>The parameter copy.</returns>
        object ICloneable.Clone()
        {
            // This is a shallow copy: the clone shares Address, Channel, FormattedValue and
            // ParameterDisplayFormat with the source, and only the references are copied.
            return MemberwiseClone();
        }

        /// <summary>
        ///     Converts the numeric value of the parameter to its equivalent string representation.
        /// </summary>
        /// <returns>The formatted string.</returns>
        public override string ToString()
        {
            // The invariant culture keeps the default text stable across machines, so output such
            // as "{12.5 Name}" does not depend on the user's locale.
            return ToString("S", CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Converts the numeric value of the parameter to its equivalent string representation, using
        ///     the specified format.</summary>
        /// <param name="format">Valid formats are S, P, R and RC</param>
        /// <returns>The formatted string.</returns>
        public string ToString(string format)
        {
            return ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Converts the numeric value of the parameter to its equivalent string representation,
        ///     using the specified format and culture-specific format information.
        /// </summary>
        /// <param name="format">Valid formats are S, P, R and RC</param>
        /// <param name="provider">An object that supplies culture-specific formatting information</param>
        /// <returns>The formatted string.</returns>
        /// <exception cref="FormatException">when format is not S, P, R or RC</exception>
        public string ToString(string format, IFormatProvider provider)
        {
            // A null or empty format falls back to the short "S" form instead of failing.
            if (String.IsNullOrEmpty(format))
            {
                format = "S";
            }

            if (provider == null)
            {
                provider = CultureInfo.InvariantCulture;
            }

            // Address must not be null and must have a board identifier, because the trimming
            // below calls methods on it.
            string address = Address.BoardIdentyfier;

            // A valid OPC board identifier is only upper-cased, so any braces are kept. Any other
            // identifier also has its leading and trailing braces removed, so "{ab}" becomes "AB".
            if (OpcBoardIdentyfier.IsValid(address))
            {
                address = Address.BoardIdentyfier.ToUpperInvariant();
            }
            else
            {
                address = Address.BoardIdentyfier.ToUpperInvariant().Trim('{', '}');
            }

            // Format codes are matched without regard to case, so "rc" and "RC" give the same
            // result.
            switch (format.ToUpperInvariant())
            {
                case "S":
                    {
                        // The doubled braces are escapes for literal braces. With group 12, index
                        // 5 and name "Speed", this gives "{12.5 Speed}".
                        return String.Format(provider, "{{{0}.{1} {2}}}", Address.GroupNumber, Address.Index, Name);
                    }

                case "RC":
                    {
                        // With board "AB", group 12, index 5, name "Speed" and unit "rpm", this
                        // gives "AB_12.5 Speed (rpm)".
                        return AppendUnit(String.Format(provider, "{0}_{1}.{2} {3}", address, Address.GroupNumber, Address.Index, Name));
                    }

                case "R":
                    {
                        // This is the same as "RC" but without the unit.
                        return String.Format(provider, "{0}_{1}.{2} {3}", address, Address.GroupNumber, Address.Index, Name);
                    }

                case "P":
                    {
                        // This is the same as "S" with the unit appended, for example "{12.5
                        // Speed} (rpm)".
                        return AppendUnit(String.Format(provider, "{{{0}.{1} {2}}}", Address.GroupNumber, Address.Index, Name));
                    }

                default:
                    // The message lists RC, S and P but not R, even though R is accepted above.
                    // The provider is not used to build this message.
                    throw new FormatException(String.Format("Supported output format is RC, S or P. Actual value is {0}.", format));
            }
        }

        /// <summary>
        ///     Returns the input as is if there is no unit. Otherwise the function returns the input and a unit in parenthesis.
        ///     Separated by space.
        /// </summary>
        /// <param name="input">The input without the unit.</param>
        /// <returns>The input optionally appended with the unit.</returns>
        string AppendUnit(string input)
        {
            // A null or empty unit leaves the input unchanged, so there is never an empty "()"
            // suffix.
            if (Unit.IsNotNullAndNotEmpty())
            {
                // The current culture is used here rather than the caller's provider. With only
                // string arguments, this does not change the result.
                return String.Format("{0} ({1})", input, Unit);
            }

            return input;
        }

        static Parameter()
        {
            // Empty is built once by the static constructor and is shared by every caller, and its
            // properties can still be changed.
            Empty = new Parameter(0, 0, string.Empty);
        }
    }
}
