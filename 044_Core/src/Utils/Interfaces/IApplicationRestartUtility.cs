namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Application restart utility (restart and shutdown).
    /// </summary>
    public interface IApplicationRestartUtility
    {
        /// <summary>
        ///     Shuts down and restarts application.
        /// </summary>
        void ShutDownAndRestart();
    }
}
