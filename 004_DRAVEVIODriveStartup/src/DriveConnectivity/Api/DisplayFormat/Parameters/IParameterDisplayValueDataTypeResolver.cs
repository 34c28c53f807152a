using DRAVEVIO.Model.Parameters;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat.Parameters
{
    /// <summary>
    /// Resolve the parameter display format based on provided input
    /// </summary>
    public interface IParameterDisplayValueDataTypeResolver
    {
        /// <summary>
        /// Resolve the type from the display unit using the standard algorithm used in Drive Connectival framework
        /// </summary>
        /// <param name="parameterDisplayUnit">Display unit</param>
        /// <returns>Resolved parameter display format</returns>
        ParameterDisplayFormat ResolveType(DisplayUnit parameterDisplayUnit);
    }
}
