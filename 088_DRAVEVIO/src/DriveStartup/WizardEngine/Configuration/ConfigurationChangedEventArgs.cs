using System;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    /// <summary>
    /// Event dispatched when a configuration item has been manipulated.
    /// </summary>
    public class ConfigurationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The configuration item that was manipulated.
        /// </summary>
        public virtual ConfigurationItem Item { get; private set; }

        /// <param name="item">The manipulated configuration item</param>
        public ConfigurationChangedEventArgs(ConfigurationItem item)
        {
            // The item is stored as given, with no null check, so subscribers should expect a null
            // item when a caller passes one.
            Item = item;
        }
    }
}
