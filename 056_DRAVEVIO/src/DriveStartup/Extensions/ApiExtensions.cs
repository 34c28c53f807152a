/*
 * Extension helpers that test names against ParameterAddress validity and rewrite valid parameter
 * bindings into their unified form.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Extensions
{
    public static class ApiExtensions
    {
        public static bool IsParameter(this ConfigurationItem item)
        {
            return ParameterAddress.IsValid(item.Name);
        }
        /// <summary>
        /// A string that is not a valid address comes back unchanged.
        /// </summary>
        public static string UnifyDataBinding(this string dataBinding)
        {
            if (ParameterAddress.IsValid(dataBinding))
            {
                return ParameterAddress.Parse(dataBinding).UnifiedForm;
            }
            return dataBinding;
        }
    }
}
