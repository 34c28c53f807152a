using Core.Lib.Interface;

namespace Core.Radius
{
    /// <summary>
    /// Privilege checks for RADIUS settings: one per drive for changing the configuration, one
    /// drive-independent for showing the command and menu.
    /// </summary>
    public interface IRadiusConfigurationAuthorization
    {
        /// <summary>
        /// Tests whether this user has sufficient privileges to configure the drive's RADIUS
        /// client/server settings.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <returns><c>true</c> if the user has sufficient privileges to configure the drive's RADIUS settings; otherwise false</returns>
        bool IsPrivilegedToConfigureRadius(IDrive drive);

        /// <summary>
        /// Tests whether the user has sufficient privileges to see the RADIUS Configuration command and associated menu.
        /// </summary>
        /// <returns><c>true</c> if the user should be able to see the RADIUS Configuration command and menu; otherwise false</returns>
        bool IsPrivilegedToShowRadiusConfigurationView();
    }
}
