using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Parameters
{
	/// <summary>
	/// Contract for Parameter Selector that takes channel as argument.
	/// </summary>
	public interface IParametersSelectorForChannel : IParametersSelector
	{
		/// <summary>
		/// Gets or sets the predefined channel, that determines which board is used for parameter retrieving.
		/// </summary>
		IChannelInfo PredefinedChannel { get; set; }

		/// <summary>
		/// Method for showing parameter selector view.
		/// </summary>
		/// <returns> DialogResult, whether pressed OK or cancel.</returns>
		DialogResult ShowDialog();

		/// <summary>
		/// Gets or sets the flag that determines if selector should be opened in multiple selection mode.
		/// </summary>
		bool EnableMultiSelection { get; set; }
	}
}
