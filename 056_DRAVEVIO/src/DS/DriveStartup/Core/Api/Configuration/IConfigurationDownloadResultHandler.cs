using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Configuration
{
	/// <summary>
	/// Interface for components that handle the parameter address mapping download errors.
	/// </summary>
	public interface IConfigurationDownloadResultHandler
	{
		/// <summary>
		/// Handles the result of parameter downloading.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <param name="configItem">The configuration item.</param>
		/// <param name="parameterDescription">The indexed paramter description.</param>
		/// <param name="userFriendlyAddress">The user friendly parameter address.</param>
		void HandleResult(ParameterDownloadResult result, ConfigurationItem configItem, string parameterDescription, string userFriendlyAddress);
	}
}
