using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Parameters
{
	/// <summary>
	///  Contract for Parameter Selector.
	///  </summary>
	public interface IParametersSelector
	{
		/// <summary>
		///  Gets selected parameters.
		///  </summary>
		IParameter[] SelectedParameters { get; }

	}
}
