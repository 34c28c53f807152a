namespace DRAVEVIO.DriveStartup.Utils.Extensions.ProcessExtensions
{
    using System.Diagnostics;

    /// <summary>
    /// Class extend the functionality of Process
    /// </summary>
    public static class ProcessExtensiosn
    {
        /// <summary>
        /// Kill the process and its children
        /// </summary>
        /// <param name="process">The process to be killed</param>
        /// <param name="loggerManager">The logger manager responsible to log operation</param>
        public static void KillTree(this Process process, IDSLoggerManager loggerManager)
        {
            // Only the id is used, so the tree is resolved again from live processes at call time.
            ProcessUtility.KillTree(process.Id, loggerManager);
        }
    }
}
