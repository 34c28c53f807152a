using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;


namespace DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Configuration
{
	/// <summary>
	/// Validator resulut enumertion.
	/// </summary>
	public enum ConfigurationValidatorResult
	{
		/// <summary>
		/// Identifies a successfull validation.
		/// </summary>
		Ok = 1,

		/// <summary>
		/// Identifies unsuccessfull validation.
		/// </summary>
		WrongSw = 2
	}

	/// <summary>
	/// Configuration validator interface.
	/// </summary>
	public interface IConfigurationValidator
	{
		/// <summary>
		/// Validation method.
		/// </summary>
		/// <param name="channels">List of channels</param>
		/// <param name="configurations">List of configurations</param>
		/// <returns>OK if validation has passed</returns>
		ConfigurationValidatorResult Validate(IEnumerable<IChannelInfo> channels, IEnumerable<IConfiguration> configurations);
	}
}
