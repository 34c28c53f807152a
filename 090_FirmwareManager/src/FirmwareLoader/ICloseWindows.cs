using System;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// This interface allows for closing the currently open Link or Search With Detail window
    /// by clicking the Firmware button.
    /// </summary>
    /// <remarks>
    /// System windows must derive from WhiteAbstractViewModel in order for close to be called.
    /// The reason being close is based on what has been Activated through the WindowActivator.
    /// </remarks>
    internal interface ICloseWindows
    {
        /// <summary>
        /// Gets or sets the action to take to close the current active window
        /// </summary>
        Action Close { get; set; }

        /// <summary>
        /// Determines whether the system can close any window accessed by the Firmware navigation button
        /// </summary>
        /// <returns>True if able to close</returns>
        /// <remarks>
        /// All navigations in the new server detail window are done through async tasks so they always
        /// Prevent Close from returning true.
        /// To detect the current window being CalteLin or SearchWithDetail, watch for either of the windows to activate.
        /// </remarks>
        bool CanClose();
    }
}
