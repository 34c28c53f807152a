namespace DRAVEVIO.DriveStartup.Utils.Extensions.ProcessExtensions
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using Win = NativeExecuter.Win32Native;

    public class ProcessUtility
    {
        public ProcessUtility()
        {
        }

        /// <summary>
        /// Get the child processes id by parent process's id
        /// </summary>
        /// <param name="parentProcessId">The parent process's id</param>
        /// <returns>The child processes id</returns>
        public static int[] GetChildProcessIds(int parentProcessId)
        {
            // Result is depth first: each child is followed by all of its descendants.
            var childPidList = new ArrayList();
            var processes = Process.GetProcesses();
            for (var i = 0; i < processes.Length; i++)
            {
                var iProcess = processes[i];
                var iProcessId = iProcess.Id;
                // Each snapshot Process is disposed right away because only its id is needed.
                iProcess.Dispose();
                // Every process is queried once per level of recursion, so cost grows with both
                // process count and tree depth. A process whose id was reused could be matched by
                // a stale parent id.
                if (parentProcessId == GetParentProcessId(iProcessId))
                {
                    childPidList.Add(iProcessId);
                    childPidList.AddRange(GetChildProcessIds(iProcessId));
                }
            }

            return (int[])childPidList.ToArray(typeof(int));
        }

        /// <summary>
        /// Get the parent process's id.
        /// </summary>
        /// <param name="processId">The id of the child process</param>
        /// <returns>The parent process's id</returns>
        public static int GetParentProcessId(int processId)
        {
            int parentId = 0;

            // Returns 0 when the process cannot be opened (for example access denied or already
            // exited), which also makes it match no real parent.
            int hProcess = Win.OpenProcess(Win.ProcessAccessFlags.QueryInformation, false, processId);
            if (hProcess != 0)
            {
                try
                {
                    Win.ProcessBasicInformation procInfo = default(Win.ProcessBasicInformation);
                    int returnLength = 0;
                    // On a -1 result parentId stays 0.
                    if (-1 != Win.NtQueryInformationProcess(hProcess, Win.ProcessInfoClass.ProcessBasicInformation, ref procInfo, procInfo.Size(), ref returnLength))
                    {
                        parentId = procInfo.InheritedFromUniqueProcessId;
                    }
                }
                finally
                {
                    // Runs even if the query throws, so the handle is always released.
                    Win.CloseHandle(hProcess);
                }
            }

            return parentId;
        }

        /// <summary>
        /// Kill the process and it's sub-processes.
        /// </summary>
        /// <param name="processToKillId">process's id to be killed</param>
        /// <param name="loggerManager">The logger manager responsible to log operation</param>
        public static void KillTree(int processToKillId, IDSLoggerManager loggerManager)
        {
            loggerManager.LogInformation("Begin kill the process tree:" + processToKillId.ToString());
            // Children are collected before anything is killed, because killing the parent first
            // would leave descendants that can no longer be found through it.
            int[] childIds = GetChildProcessIds(processToKillId);
            for (int i = 0; i < childIds.Length; i++)
            {
                int childId = childIds[i];
                // A child that has already exited between listing and killing is skipped,
                // so the remaining kills still run.
                try
                {
                    using (Process childProcess = Process.GetProcessById(childId))
                    {
                        loggerManager.LogInformation("Begin kill the:" + childId.ToString());
                        childProcess.Kill();
                    }
                }
                catch (ArgumentException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }

            // The root process is killed last; this also throws if it is no longer running.
            using (Process coProcess = Process.GetProcessById(processToKillId))
            {
                loggerManager.LogInformation("Begin kill the:" + coProcess.Id.ToString());
                coProcess.Kill();
            }
        }
    }
}
