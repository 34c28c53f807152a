using System;
using DRAVEVIO.Model.Parameters;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    /// <summary>
    /// Translator from data type to display format
    /// </summary>
    public interface IParameterDisplayFormatByTypeResolver
    {
        /// <summary>
        /// Resolve the display value type from the simple data type
        /// </summary>
        /// <param name="type">The simple data type</param>
        /// <returns>Resolved parameter display format</returns>
        ParameterDisplayFormat ResolveType(Type type);
    }
}
