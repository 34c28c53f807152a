using System.Windows;

namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Provides methods to check license validity.
    ///     CheckLicense
    ///     SetLicense
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        ///     Check if current license exists and whether it is ok or still evaluation.
        ///     Possible outputs: JustActivated, Evaluation, Inactive, Active
        /// </summary>
        /// <param name="parentWindow">Parent.</param>
        /// <param name="message">Message string.</param>
        /// <returns></returns>
        LicenseStates CheckLicense(Window parentWindow, out string message);

        /// <summary>
        ///     Gets the long description for the License's given state.
        /// </summary>
        /// <param name="keyState"></param>
        /// <returns></returns>
        string GetMessage(KeyState keyState);

        /// <summary>
        ///     Called when clicked import license button
        /// </summary>
        void ImportLicenceFile();

        /// <summary>
        ///     Checks whether license key is invalid, validff or matching.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        KeyState IsLicenseKeyValid(string key);

        /// <summary>
        ///     Sets the license to be current. E.g. write to PC registry.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool SetLicense(string key);
    }
}
