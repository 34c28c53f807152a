using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection
{
	/// <summary>
	/// Validator resulut enumertion.
	/// </summary>
	public enum ConnectionValidationResult
	{
		/// <summary>
		/// Identifies a successfull connection validation.
		/// </summary>
		Ok = 0,

		/// <summary>
		/// Identifies the unsuccessful validation, wrong number of cards.
		/// </summary>
		WrongNumberOfBoards,

		/// <summary>
		/// Identifies the unsuccessful validation, wrong card type.
		/// </summary>
		WrongTypeOfBoards,

		/// <summary>
		/// Identifies the unsuccessful validation, wrong card version.
		/// </summary>
		WrongVersionOfBoards
	}

	/// <summary>
	/// Validator interface.
	/// </summary>
	public interface IConnectionValidator
	{
		/// <summary>
		/// Validation method that uses channel and package parameters.
		/// </summary>
		/// <param name="channels">channel params.</param>
		/// <param name="dsPackages">package params.</param>
		/// <returns>if the validation passed, returns OK.</returns>
		ConnectionValidationResult Validate(IEnumerable<IChannelInfo> channels, DriveStartupPackage[] dsPackages);
	}
}
