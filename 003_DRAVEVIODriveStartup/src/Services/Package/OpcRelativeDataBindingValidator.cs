/*
 * Accepts a non-empty binding for checking when it matches the relative OPC binding pattern, then
 * passes it only if it also matches the drive parameter address pattern.
 */
using DRAVEVIO.CommonUtils;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Package;

namespace DRAVEVIO.DriveStartup.Services.Package
{
    public class OpcRelativeDataBindingValidator : IDataBindingValidator
    {
        public bool CanValidate(string dataBinding)
        {
            return !string.IsNullOrEmpty(dataBinding) && DriveConnectivityRegexes.RelativeOpcDataBindingRegex.IsMatch(dataBinding);
        }

        public bool Validate(string dataBinding)
        {
            // Validate repeats the null or empty check on its own and does not call CanValidate,
            // so such a binding fails here too.
            return !string.IsNullOrEmpty(dataBinding) && DrivePatternDefinitions.ParameterAddressValidator.IsMatch(dataBinding);
        }
    }
}
