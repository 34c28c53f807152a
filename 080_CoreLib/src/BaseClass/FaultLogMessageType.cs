/*
 * String codes marking fault log entries; each inactive code is its active letter followed by a
 * hyphen, such as "F" and "F-".
 */
namespace Core.Lib.BaseClass
{
    public sealed class FaultLogMessageType
    {
        public const string EventActive = "U";

        public const string EventInactive = "U-";

        public const string FaultActive = "F";

        public const string FaultInactive = "F-";

        public const string WarningActive = "E";

        public const string WarningInactive = "E-";
    }
}
