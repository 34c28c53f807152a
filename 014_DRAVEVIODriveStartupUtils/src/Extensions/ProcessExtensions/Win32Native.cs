/*
 * Declares the kernel32 and ntdll calls that open a process for querying, read its basic
 * information block and close the handle again. InheritedFromUniqueProcessId in that block holds
 * the parent's id.
 */
using System;
using System.Runtime.InteropServices;

namespace NativeExecuter
{
    /// <summary>
    /// The Windows calls that <c>ProcessUtility</c> makes to find a process's parent.
    /// </summary>
    public static class Win32Native
    {
        [Flags]
        public enum ProcessAccessFlags
        {
            QueryInformation = 0x0400
        }

        public enum ProcessInfoClass
        {
            ProcessBasicInformation = 0
        }

        /// <summary>
        /// Sequential layout keeps the fields in their declared order, so the native call can fill
        /// them in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ProcessBasicInformation
        {
            public int ExitStatus;
            public int PebBaseAddress;
            public int AffinityMask;
            public int BasePriority;
            public int UniqueProcessId;
            public int InheritedFromUniqueProcessId;

            /// <summary>
            /// The marshalled size of the struct, passed as processInformationLength.
            /// </summary>
            public int Size()
            {
                return Marshal.SizeOf(typeof(ProcessBasicInformation));
            }
        }

        [DllImport("kernel32.dll")]
        public static extern int OpenProcess(ProcessAccessFlags dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("ntdll.dll")]
        public static extern int NtQueryInformationProcess(int hProcess, ProcessInfoClass processInformationClass, ref ProcessBasicInformation processBasicInformation, int processInformationLength, ref int returnLength);

        /// <summary>
        /// Each handle that OpenProcess returns must be released with this call.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(int hObject);
    }
}
