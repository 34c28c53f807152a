using System;
using TypeCode = DRAVEVIO.DriveStartup.Services.Configuration.TypeCode;

namespace DRAVEVIO.DriveStartup.Services.Configuration
{
    /// <summary>
    /// Interface for a provider of a TypeCode definition
    /// </summary>
    public interface ITypeCodeDefinitionProvider
    {
        /// <summary>
        /// Returns the TypeCodeDefinition.
        /// </summary>
        /// <returns> TypeCodeDefinition </returns>
        TypeCode.TypeCodeDefinition GetTypeCodeDefinition();
    }
}
