namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    using DisplayFormat;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
    using Core.Lib.BaseClass;

    /// <summary>
    /// Represents the drive parameter factory, creates the IParameter instance based on inputs.
    /// </summary>
    public interface IParameterFactory
    {
        /// <summary>
        /// Creates the parameter.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="value">The value.</param>
        /// <param name="attributes">The drive parameter attributes used during parameter resolution</param>
        /// <param name="defaultParameter">The default parameter.</param>
        /// <param name="defaultValue">The default value in int format.</param>
        /// <param name="decoder">Format decoder</param>
        /// <returns>
        /// Parameter instance.
        /// </returns>
        IParameter CreateParameter(IChannelInfo channel, FormattedValue value, DriveParameterAttributes attributes,
            IParameter defaultParameter, string defaultValue, IDisplayFormatDecoder decoder = null);

        /// <summary>
        /// Builds a parameter from a view model. The other overload builds one from raw attributes,
        /// a default parameter and an optional decoder, where the decoder argument defaults to
        /// null.
        /// </summary>
        IParameter CreateParameter(IChannelInfo channel, ParameterViewModel model);

        /// <summary>
        /// Creates instance of parameter based on the format of parameter name
        /// </summary>
        /// <param name="fullName">Combination of channel address and parameter (for ex. JCUI1.N50:C4.P310)</param>
        /// <param name="driveLanguage">Language number that is used to overload parameter</param>
        /// <param name="languageId">Specified language Identifier</param>
        /// <returns>Intance of parameter</returns>
        IParameter FromName(string fullName, DriveLanguageEnum driveLanguage, string languageId);

        /// <summary>
        /// Creates instance of parameter based on the format of parameter name
        /// </summary>
        /// <param name="fullName">Combination of channel address and parameter (for ex. JCUI1.N50:C4.P310:D123)</param>
        /// <returns>Intance of parameter</returns>
        IParameter FromName(string fullName);

        /// <summary>
        /// Creates instance of parameter based on the format of parameter name
        /// </summary>
        /// <param name="channel">Instance of channel info</param>
        /// <param name="fullName">Combination of channel address and parameter (for ex. JCUI1.N50:C4.P310)</param>
        /// <returns>Intance of parameter</returns>
        IParameter FromNameAndChannel(IChannelInfo channel, string fullName);
    }
}
