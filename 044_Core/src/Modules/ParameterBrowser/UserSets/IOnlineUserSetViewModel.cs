using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Online user set view model interface.
    /// </summary>
    public interface IOnlineUserSetViewModel : IBaseUserSetViewModel
    {
        /// <summary>
        /// Sets the connected drive.
        /// </summary>
        /// <param name="drive">The drive.</param>
        void SetDrive(IDeviceDrive drive);
    }
}
