/*
 * Declares helpers that turn raw configuration text into typed values. Semicolon-separated strings
 * become lists of strings, integers or parameter addresses, and single named entries of a board
 * parameter group become an integer, string, parameter address or drive address.
 */
using DRAVEVIO.Configuration.Sections.BoardParams;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using System.Collections.Generic;

namespace DRAVEVIO.Configuration
{
    public interface IConfigurationResolver
    {
        IEnumerable<string> ResolveSemicolonValues(string rawParamValue);
        IEnumerable<int> ResolveSemicolonValuesToInt(string rawParamValue);
        IEnumerable<ParameterAddress> ResolveSemicolonValuesToParamAddress(string rawParamValue);
        /// <summary>
        /// These Try methods return the value directly, not a success flag, so how a missing or bad
        /// entry is reported is up to the implementation.
        /// </summary>
        int TryGetIntValue(BoardParameterGroup group, string paramName);
        ParameterAddress TryGetParameterAddressValue(BoardParameterGroup group, string paramName);
        DriveAddress TryGetPropertyAddressValue(BoardParameterGroup group, string paramName);
        string TryGetStringValue(BoardParameterGroup group, string paramName);
    }
}
