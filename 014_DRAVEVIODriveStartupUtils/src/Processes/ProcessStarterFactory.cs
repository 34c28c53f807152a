namespace DRAVEVIO.DriveStartup.Utils.Processes
{
    public class ProcessStarterFactory : IProcessStarterFactory
    {
        public IProcessStarter CreateProcessStarter()
        {
            return new ProcessStarter();
        }

        /// <summary>
        /// The given arguments go into the starter as they are. The parameterless overload leaves
        /// the choice of options to ProcessStarter.
        /// </summary>
        public IProcessStarter CreateProcessStarter(ProcessStartArguments startArguments)
        {
            return new ProcessStarter(startArguments);
        }
    }

    /// <summary>
    /// The option names match ProcessStartInfo so they can be copied across one for one.
    /// </summary>
    public class ProcessStartArguments
    {
        /// <summary>
        ///     Gets or sets a value indicating whether to start the process without a new window.
        /// </summary>
        public bool CreateNoWindow { get; set; }

        /// <summary>
        ///     Gets or sets the name of the file to start.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether to start the process with input redirection.
        /// </summary>
        public bool RedirectStandardInput { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether to start the process with output redirection.
        /// </summary>
        public bool RedirectStandardOutput { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether to use the operating system shell to start the process.
        /// </summary>
        public bool UseShellExecute { get; set; }

        /// <summary>
        ///     Gets or sets the window style of the process.
        /// </summary>
        public System.Diagnostics.ProcessWindowStyle WindowStyle { get; set; }

        /// <summary>
        ///     Gets or sets the initial directory
        /// </summary>
        public string WorkingDirectory { get; set; }

        /// <summary>
        ///     Initializes a new instance of the ProcessStartArguments class.
        /// </summary>
        public ProcessStartArguments()
        {
            // The string members start as empty strings rather than null, so readers can use them
            // without a null check.
            Arguments = string.Empty;
            WorkingDirectory = string.Empty;
            FileName = string.Empty;
            // Shell execute is on by default. The redirect options stay false, which fits that
            // default, because standard streams can only be redirected when shell execute is off.
            UseShellExecute = true;
        }

        #region Other members

        /// <summary>
        ///     Gets or sets arguments passed to the process.
        /// </summary>
        public string Arguments { get; set; }

        #endregion
    }
}
