/*
 * Sets the calling thread's execution state through the Win32 SetThreadExecutionState call, to
 * keep the system awake, keep the display on, request away mode, or clear those requests. Each
 * setter combines ES_CONTINUOUS with at most one requirement flag, so the setting lasts until the
 * next call rather than just resetting an idle timer. Because the state is per thread,
 * SetDefaultState should run on the same thread that made the request. Each method returns true
 * when the API gives back a nonzero previous state.
 */
namespace Core.Lib.OperatingSystem
{
    using System;
    using System.Runtime.InteropServices;

    public class SystemStateManager : ISystemStateManager
    {
        public bool SetAwayModeRequired()
        {
            NativeMethods.ExecutionStates previousState = NativeMethods.SetThreadExecutionState(NativeMethods.ExecutionStates.ES_CONTINUOUS | NativeMethods.ExecutionStates.ES_AWAYMODE_REQUIRED);
            // Zero is the API's failure value; a nonzero result is the earlier state, which is
            // only tested here.
            if (previousState == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool SetDefaultState()
        {
            // ES_CONTINUOUS alone clears any earlier system, display or away-mode requirement set
            // with it.
            NativeMethods.ExecutionStates previousState = NativeMethods.SetThreadExecutionState(NativeMethods.ExecutionStates.ES_CONTINUOUS);
            if (previousState == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool SetDisplayRequired()
        {
            // Keeps the display from turning off for as long as this continuous state stays in
            // effect.
            NativeMethods.ExecutionStates previousState = NativeMethods.SetThreadExecutionState(NativeMethods.ExecutionStates.ES_CONTINUOUS | NativeMethods.ExecutionStates.ES_DISPLAY_REQUIRED);
            if (previousState == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool SetSystemRequired()
        {
            // Keeps the system from sleeping, without keeping the display on.
            NativeMethods.ExecutionStates previousState = NativeMethods.SetThreadExecutionState(NativeMethods.ExecutionStates.ES_CONTINUOUS | NativeMethods.ExecutionStates.ES_SYSTEM_REQUIRED);
            if (previousState == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        internal static class NativeMethods
        {
            [Flags]
            public enum ExecutionStates : uint
            {
                NULL = 0,
                ES_SYSTEM_REQUIRED = 1,
                ES_DISPLAY_REQUIRED = 2,
                ES_AWAYMODE_REQUIRED = 0x00000040,
                ES_CONTINUOUS = 0x80000000
            }
            /// <summary>
            /// SetLastError lets Marshal.GetLastWin32Error report why a zero result happened,
            /// though nothing here reads it.
            /// </summary>
            [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern ExecutionStates SetThreadExecutionState(ExecutionStates state);
        }
    }
}
