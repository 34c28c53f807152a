using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Parameters
{
	/// <summary>
	/// Interface for URL selections components.
	/// </summary>
	public interface IUrlSelector
	{
		/// <summary>
		/// Display the URL selector.
		/// </summary>
		/// <returns></returns>
		DialogResult Display();
		/// <summary>
		/// Gets the selected URL.
		/// </summary>
		/// <value>
		/// The URL.
		/// </value>
		string Url { get; }

		/// <summary>
		/// Gets or sets a value indicating whether multiple URL selection is enabled.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is multi select; otherwise, <c>false</c>.
		/// </value>
		bool MultiSelect { get; set; }
	}
}
