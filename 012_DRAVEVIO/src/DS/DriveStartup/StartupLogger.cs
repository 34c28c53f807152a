using log4net;

namespace DRAVEVIO.DS.DriveStartup
{
    /// <summary>The trace of the start-up tasks as they run, in the wizard's log.</summary>
    internal static class StartupLogger
    {
        private static readonly ILog log = LogManager.GetLogger(nameof(StartupLogger));

        public static void Log(string message) => log.Info(message);
    }
}
