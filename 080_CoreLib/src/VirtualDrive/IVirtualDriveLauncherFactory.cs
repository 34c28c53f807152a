namespace Core.Lib.VirtualDrive
{
    /// <summary>
    /// Interface for creating a <see cref="IVirtualDriveLauncher"/> service.
    /// </summary>
    public interface IVirtualDriveLauncherFactory
    {
        /// <summary>
        /// Creates a <see cref="IVirtualDriveLauncher"/> instance.
        /// </summary>
        /// <returns><see cref="IVirtualDriveLauncher"/></returns>
        IVirtualDriveLauncher Create();
    }
}
