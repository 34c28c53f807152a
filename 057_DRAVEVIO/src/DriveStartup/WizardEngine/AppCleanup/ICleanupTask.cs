namespace DRAVEVIO.DriveStartup.WizardEngine.AppCleanup
{
    /// <summary>
    /// Cleanup task interface - a task will be executed when the cleanup routine is activated
    /// </summary>
    public interface ICleanupTask
    {
        /// <summary>
        /// this function is supposed to cleanup some resource
        /// </summary>
        void Execute();
    }
}
