using Core.Lib.Interface;

namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Provides the <c>UserLock</c> state of drive functionalities.
    /// </summary>
    public interface IUserLockStateManager
    {

        /// <summary>
        ///     Gets state of the <c>UserLock</c> functionality for the specified drive and functionality.
        /// </summary>
        /// <param name="drive">Query target drive.</param>
        /// <param name="functionality">Query target functionality bit.</param>
        /// <returns>State of the functionality flag.</returns>
        UserLockState GetUserLockState(IBaseDrive drive, UserLockBits functionality);
    }
}
