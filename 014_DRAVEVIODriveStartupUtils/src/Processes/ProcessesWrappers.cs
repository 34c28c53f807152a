/*
 * Exposes process lookups through IProcessesProvider and wraps each System.Diagnostics.Process in
 * a ProcessInfo, whose properties read straight from the wrapped process on every access.
 */
using System.Linq;
using System.Diagnostics;

namespace DRAVEVIO.DriveStartup.Utils.Processes
{
    public class ProcessesProvider : IProcessesProvider
    {
        public IProcessInfo GetCurrentProcess()
        {
            var process = Process.GetCurrentProcess();
            return new ProcessInfo(process);
        }
        public IProcessInfo[] GetProcessesByName(string name)
        {
            // Each process on the local machine with a matching name becomes one ProcessInfo; when
            // nothing matches, the result is an empty array.
            IProcessInfo[] processesList = System.Diagnostics.Process.GetProcessesByName(name).Select(p => new ProcessInfo(p)).ToArray();
            return processesList;
        }
    }

    public class ProcessInfo : IProcessInfo
    {
        private readonly System.Diagnostics.Process m_Process;

        public ProcessInfo(System.Diagnostics.Process process)
        {
            m_Process = process;
        }

        /// <summary>
        /// Values are not cached; each getter queries the wrapped process again.
        /// </summary>
        public int Id { get { return m_Process.Id; } }
        public System.IntPtr MainWindowHandle { get { return m_Process.MainWindowHandle; } }
        public string MainWindowTitle { get { return m_Process.MainWindowTitle; } }
        public string ProcessName { get { return m_Process.ProcessName; } }
    }
}
