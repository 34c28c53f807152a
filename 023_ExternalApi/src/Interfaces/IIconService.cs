using Microsoft.Practices.Prism.Commands;
using System;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Interface of 3rd party icon service
    /// </summary>
    public interface IIconService
    {
        /// <summary>
        /// Returns an icon object looked up by drive item name. Its concrete type depends on the
        /// host, so callers treat it as opaque. GetModulePosition counts from 0 for the first
        /// module in the left panel. IsModuleVisible decides whether a module applies to the given
        /// drive. RegisterIcon binds an adapter identifier to the control type used to draw that
        /// icon.
        /// </summary>
        object GetDriveItemIconByName(string name);

        /// <summary>
        /// Return icon related to drive for the active drive, indicator is shown in the right bottom corner.
        /// </summary>
        /// <param name="drive">Drive to which icon will be returned</param>
        /// <returns>Icon related to drive.</returns>
        object GetIconToActiveDrive(IDrive drive);

        /// <summary>
        /// Return icon related to drive for all others drives, indicator is shown in the right bottom corner.
        /// </summary>
        /// <param name="drive">Drive to which icon will be returned</param>
        /// <returns>Icon related to drive.</returns>
        object GetIconToDrive(IDrive drive);

        /// <summary>
        /// Gets the module position from the first postion of the module left panel.
        /// </summary>
        /// <param name="name">The module name.</param>
        /// <returns> 0: if the module is at first position</returns>
        int GetModulePosition(string name);

        /// <summary>
        /// Determines whether the drive support the specific module.
        /// </summary>
        /// <param name="drive">Selected drive.</param>
        /// <param name="name">The module name.</param>
        /// <returns></returns>
        bool IsModuleVisible(IDrive drive, string name);

        /// <summary>
        /// Register the icon 
        /// </summary>
        /// <param name="identifier">Adapter identifier of the icon, which should be registered</param>
        /// <param name="iconType">Type of the icon control</param>
        void RegisterIcon(string identifier, Type iconType);
    }
}
