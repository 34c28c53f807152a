namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    /// <summary>
    /// Provides the drive parameters of a specified version.
    /// </summary>
    public interface IVersionedParametersProvider : IParametersProvider
    {
        /// <summary>
        /// Adds a parameter version to the lookup. The base overloads without a version are still
        /// inherited.
        /// </summary>
        IParameter GetParameter(ParameterAddress address, DriveLanguageEnum driveLanguage, string parameterVersion);

        IParameter GetParameter(string address, DriveLanguageEnum driveLanguage, string parameterVersion);
    }
}
