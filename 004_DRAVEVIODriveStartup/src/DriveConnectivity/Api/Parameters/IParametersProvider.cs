using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    /// <summary>
    /// Provides the drive parameters.
    /// </summary>
    public interface IParametersProvider
    {
        /// <summary>
        /// Gets the parameters for the specified addresses.
        /// </summary>
        Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses);

        /// <summary>
        /// Every lookup comes in a ParameterAddress form and a string form, each with and without a
        /// DriveLanguageEnum.
        /// </summary>
        IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage);

        IParameter GetParameter(ParameterAddress addr);

        IParameter GetParameter(string address, DriveLanguageEnum driveLanguage);

        IParameter GetParameter(string address);

        IEnumerable<IParameter> ListParameters();

        IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage);

        /// <summary>
        /// Reads the value of the parameter.
        /// </summary>
        void ReadValue(IParameter parameter);

        /// <summary>
        /// Reads into the given parameter and returns nothing.
        /// </summary>
        void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage);
    }
}
