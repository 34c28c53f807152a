using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    /// <summary>
    /// Defines an interface to retrieve a GarrotroParameterTableDefinitionSource instance from an implementation
    /// </summary>
    public interface IGarrotroParameterTableDefinitionSourceFactory
    {
        /// <summary>
        /// Returns a parameter table definition source; whether each call gives a new or a shared
        /// instance depends on the implementation.
        /// </summary>
        GarrotroParameterTableDefinitionSource Create();
    }
}
