namespace Dravevio.NextGenAP.Core.Messages.ProgramFile
{
    /// <summary>
    /// Reply to a program file write. It carries only the error code, with no data.
    /// </summary>
    public class ProgramFileWrittenMessage : BaseDriveConnectionMessage
    {
        /// <summary>
        /// The occurred error code
        /// </summary>
        public int ErrorCode;
    }
}
