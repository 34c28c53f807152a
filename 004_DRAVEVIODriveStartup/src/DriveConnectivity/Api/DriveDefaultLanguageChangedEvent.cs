using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
	/// <summary>
	/// Represents event of drive default langauge change.
	/// </summary>
	public class DriveDefaultLanguageChangedEvent : PubSubEvent<DriveLanguageChangedEventArgument>
    {
		/// <summary>
		/// Publish runs the Prism delivery first, then raises Occured, so plain listeners hear of
		/// the change only after payload subscribers were called.
		/// </summary>
		public override void Publish(DriveLanguageChangedEventArgument payload)
		{
			base.Publish(payload);
			Occured?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when language has chnaged
		/// </summary>
		public virtual event EventHandler Occured = delegate { };
	}
}
