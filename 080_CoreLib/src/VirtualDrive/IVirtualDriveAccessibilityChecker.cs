namespace Core.Lib.VirtualDrive
{
    /// <summary>
    /// Interface for determination of accessibility for virtual drives.
    /// </summary>
    public interface IVirtualDriveAccessibilityChecker
    {
        /// <summary>
        /// Determines whether virtual drives are accessible or not.
        /// </summary>
        /// <returns><see cref="true"/> when accessible. <see cref="false"/> if otherwise.</returns>
        bool IsAccessible();

        /// <summary>
        /// Determines whether virtual drive is enabled regardless of it's accessibility.
        /// </summary>
        /// <returns><see cref="true"/> is enabled. <see cref="false"/> if otherwise</returns>
        bool IsVirtualDriveEnabled();
    }
}
