using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    /// Represents class for argument for DriveDefaultLanguageChnagedEvent.
    /// </summary>
    public class DriveLanguageChangedEventArgument
	{
		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="driveLangaugeSourceItem">Source item for default item.</param>
		public DriveLanguageChangedEventArgument(IDriveLanguageSourceItem driveLangaugeSourceItem)
		{
			// The source item is stored as given and no null check is made, so subscribers must
			// allow for a null language source.
			this.DriveLangaugeSourceItem = driveLangaugeSourceItem;
		}

		/// <summary>
		/// Source item for default language.
		/// </summary>
		public virtual IDriveLanguageSourceItem DriveLangaugeSourceItem { get; private set; }
	}
}
