/*
 * Opens Windows Explorer through the injected process executor, either plain or with a given file
 * selected.
 */
namespace Core.Lib.OperatingSystem
{
    using System.Diagnostics;

    public class ExplorerLauncher : IExplorerLauncher
    {
        private readonly IProcessExecutor processExecutor;
        public ExplorerLauncher(IProcessExecutor processExecutor)
        {
            this.processExecutor = processExecutor;
        }

        public Process Start(string fileName)
        {
            // A null or empty name opens Explorer with no arguments.
            if (string.IsNullOrEmpty(fileName))
            {
                return this.processExecutor.Start("explorer");
            }
            else
            {
                // For "C:\a\b.txt" this gives "/select,C:\a\b.txt", so Explorer opens the folder
                // with that item highlighted; the path is not quoted.
                string ARG = string.Format("/select,{0}", fileName);
                return this.processExecutor.Start("explorer", ARG);
            }
        }
    }
}
