/*
 * Holds the string keys of drive command items, grouped as one base name per command with Icon,
 * Text or Style variants; each constant's value equals its name.
 */
namespace Core.Modules.DriveControlToolbar
{
    /// <summary>
    /// Item types of the drive configuration that describe the toolbar's commands: whether a
    /// command is offered (NotAvailable when not), and its text, icon and style keys.
    /// </summary>
    internal static class DriveCommand
    {
        internal static class DriveCmdNames
        {
            public const string NotAvailable = "NotAvailable";
            /// <summary>
            /// LocalControl has a Style key and no Icon key, unlike FaultReset, Start, Stop and
            /// CoastInhibit.
            /// </summary>
            public const string LocalControl = "LocalControl";
            public const string LocalControlStyle = "LocalControlStyle";
            public const string LocalControlText = "LocalControlText";
            public const string FaultReset = "FaultReset";
            public const string FaultResetIcon = "FaultResetIcon";
            public const string FaultResetText = "FaultResetText";
            public const string Start = "Start";
            public const string StartIcon = "StartIcon";
            public const string StartText = "StartText";
            public const string Stop = "Stop";
            public const string StopIcon = "StopIcon";
            public const string StopText = "StopText";
            public const string CoastInhibit = "CoastInhibit";
            public const string CoastInhibitIcon = "CoastInhibitIcon";
            public const string CoastInhibitText = "CoastInhibitText";
            /// <summary>
            /// Reference is the only command with three text keys: ReferenceText,
            /// ActiveReferenceText and ReferenceButtonText.
            /// </summary>
            public const string Reference = "Reference";
            public const string ReferenceText = "ReferenceText";
            public const string ActiveReferenceText = "ActiveReferenceText";
            public const string ReferenceButtonText = "ReferenceButtonText";
            /// <summary>
            /// StepConfirm, like Reference, has a text key but no icon key.
            /// </summary>
            public const string StepConfirm = "StepConfirm";
            public const string StepConfirmText = "StepConfirmText";
        }
    }
}
