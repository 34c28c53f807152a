using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    using System;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
    using DRAVEVIO.Model.Parameters;

    /// <summary>
    ///     Base interface for drive parameter.
    /// </summary>
    public interface IParameter : ICloneable, IFormattable
    {
        #region Properties

        /// <summary>
        /// Gets the parameter address.
        /// </summary>
        ParameterAddress Address { get; }

        /// <summary>
        ///     Gets the reference to the communication channel
        /// </summary>
        IChannelInfo Channel { get; }

        /// <summary>
        ///     Type of the value
        /// </summary>
        Type DataType { get; }

        /// <summary>
        /// Gets the drive language
        /// </summary>
        DriveLanguageEnum DriveLanguage { get; }

        /// <summary>
        /// Gets the language identifier
        /// </summary>
        string LanguageId { get; }

        /// <summary>
        /// Gets or sets the default value of the parameter.
        /// </summary>
        string DefaultValue { get; set; }

        /// <summary>
        ///     Description
        /// </summary>
        string Description { get; }

        /// <summary>
        ///     Returns the display format description of parameter.
        /// </summary>
        string DisplayFormatDescription { get; }

        /// <summary>
        ///     Flag that indicates whether the parameter has a valid address
        /// </summary>
        bool HasAddress { get; }

        /// <summary>
        ///     Maximum value
        /// </summary>
        string Max { get; }

        /// <summary>
        ///     Minimum value
        /// </summary>
        string Min { get; }

        /// <summary>
        ///     Name
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     Value type
        /// </summary>
        ParameterDisplayFormat ParameterDisplayFormat { get; }

        /// <summary>
        ///     Flag that indicates whether the parameter is readable
        /// </summary>
        bool Readable { get; }

        /// <summary>
        /// Resolution of the value.
        /// </summary>
        string Scaling { get; }

        /// <summary>
        ///     Unit
        /// </summary>
        string Unit { get; }

        /// <summary>
        ///     Textual representation of the parameter's value
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Resolve the formatted value based on the parameter display format
        /// </summary>
        FormattedValue FormattedValue { get; set; }

        /// <summary>
        ///     Flag that indicates whether the parameter's value was initialized.
        /// </summary>
        bool ValueInitialized { get; }

        /// <summary>
        ///     Flag that indicates whether the paramter is writeable
        /// </summary>
        bool Writeable { get; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// This address is returned apart from the Address property, and the two are separate
        /// members. Value, Min, Max, DefaultValue and Scaling are all strings. FormattedValue
        /// carries the value resolved through the display format.
        /// </summary>
        ParameterAddress GetDriveAddress();

        #endregion Public Methods
    }
}
