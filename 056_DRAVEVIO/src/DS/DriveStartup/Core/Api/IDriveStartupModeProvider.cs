using DRAVEVIO.Model;

namespace DRAVEVIO.DS.DriveStartup.Core.Api
{
	/// <summary>
	///  Contract for DS mode retrieval.
	///  </summary>
	public interface IDriveStartupModeProvider
	{
		/// <summary>
		///  Method that retrieves the current DS mode.
		///  </summary>
		/// <returns>
		///  DS Mode based on loaded package.
		///  </returns>
		DriveStartupMode GetCurrentMode();
	}
}
