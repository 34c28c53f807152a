/*
 * Adds a one-argument ToString for IParameter that forwards the format with the invariant culture,
 * so the output ignores the current culture.
 */
using System.Globalization;

using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    public static class ParameterExtensions
    {
        #region Methods

        public static string ToString( this IParameter parameter, string format )
        {
            return parameter.ToString( format, CultureInfo.InvariantCulture );
        }

        #endregion Methods
    }
}
