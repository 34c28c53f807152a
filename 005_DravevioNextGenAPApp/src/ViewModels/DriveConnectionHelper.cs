namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>
    /// The AP state values are single bits of a 16-bit word, so several states can be set at the
    /// same time.
    /// </summary>
    public static class DriveConnectionHelper
    {
        /// <summary>
        /// AP program state definitions (from ap_basic.h; keep up to date):
        /// Init = AP app is not initialized, program list hasn't been read
        /// Edit = program is in non running state (stop state), editing is allowed
        /// EditDone = edit finished, restart required
        /// Running = program is running
        /// AccessDenied = access has been taken by high priority HMI, program(list) reading/writing failed
        /// Starting = program is starting
        /// Stopping = program is stopping
        /// </summary>
        public const ushort AP_STATE_NONE = 0; /* dummy, AP not initialized */
        /// <summary>
        /// Each state has its own bit, so test states with a bitwise AND rather than with equality.
        /// </summary>
        public const ushort AP_STATE_INIT = 1;
        public const ushort AP_STATE_EDIT = 2;
        public const ushort AP_STATE_EDIT_DONE = 4;
        public const ushort AP_STATE_RUNNING = 8;
        public const ushort AP_STATE_ACCESS_DENIED = 16;
        /// <summary>
        /// Bits 6 to 14 are reserved; code reading the state should ignore them.
        /// </summary>
        public const ushort AP_STATE_BIT6 = 32; /* future use */
        public const ushort AP_STATE_BIT7 = 64; /* future use */
        public const ushort AP_STATE_BIT8 = 128; /* future use */
        public const ushort AP_STATE_BIT9 = 256; /* future use */
        public const ushort AP_STATE_BIT10 = 512; /* future use */
        public const ushort AP_STATE_BIT11 = 1024; /* future use */
        public const ushort AP_STATE_BIT12 = 2048; /* future use */
        public const ushort AP_STATE_BIT13 = 4096; /* future use */
        public const ushort AP_STATE_BIT14 = 8192; /* future use */
        /// <summary>
        /// Bit 15 is set while the drive is moving between states.
        /// </summary>
        public const ushort AP_STATE_CHANGE_ONGOING = 16384;
        /// <summary>
        /// The top bit of the word; it fits a ushort but would be negative in a signed 16-bit
        /// short.
        /// </summary>
        public const ushort AP_STATE_ERROR = 32768;
    }
}
