using System.Collections.Generic;

namespace Dravevio.NextGenAP.Core.Messages.APEngineStatus
{
    /// <summary>Asks the drive for the state of its adaptive program engine.</summary>
    public class EngineStatusMessage : BaseDriveConnectionMessage
    {
        public EngineStatusMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }

    /// <summary>Asks the drive to let the adaptive program be edited.</summary>
    public class RequestEditModeMessage : BaseDriveConnectionMessage
    {
        public RequestEditModeMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }

    /// <summary>Tells the drive that editing the adaptive program has ended.</summary>
    public class EndEditModeMessage : BaseDriveConnectionMessage
    {
        public EndEditModeMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }

    /// <summary>Asks the drive to erase its adaptive program.</summary>
    public class EraseProgramMessage : BaseDriveConnectionMessage
    {
        public EraseProgramMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }

    /// <summary>Asks the drive to run its adaptive program.</summary>
    public class RequestRunningModeMessage : BaseDriveConnectionMessage
    {
        public RequestRunningModeMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }

    /// <summary>Asks the drive which sequence state is active.</summary>
    public class ActiveSequenceStateRequestMessage : BaseDriveConnectionMessage
    {
        public ActiveSequenceStateRequestMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }

    /// <summary>Asks the drive to unlock its password-protected adaptive program.</summary>
    public class UnlockPasswordMessage : BaseDriveConnectionMessage
    {
        public UnlockPasswordMessage(int channel, int driveNode, string password) : base(channel, driveNode)
        {
            Password = password;
        }

        public string Password { get; }
    }

    /// <summary>The drive's answer: the data words of its response, null when it gave none.</summary>
    public class EngineStatusResultMessage : BaseDriveConnectionMessage
    {
        public EngineStatusResultMessage(int channel, int driveNode, List<ushort> result) : base(channel, driveNode)
        {
            Result = result;
        }

        public List<ushort> Result { get; }
    }

    /// <summary>The drive's answer: the data words of its response, null when it gave none.</summary>
    public class RequestEditModeResultMessage : BaseDriveConnectionMessage
    {
        public RequestEditModeResultMessage(int channel, int driveNode, List<ushort> result) : base(channel, driveNode)
        {
            Result = result;
        }

        public List<ushort> Result { get; }
    }

    /// <summary>The drive's answer: the data words of its response, null when it gave none.</summary>
    public class EndEditModeResultMessage : BaseDriveConnectionMessage
    {
        public EndEditModeResultMessage(int channel, int driveNode, List<ushort> result) : base(channel, driveNode)
        {
            Result = result;
        }

        public List<ushort> Result { get; }
    }

    /// <summary>The drive's answer: the data words of its response, null when it gave none.</summary>
    public class EraseProgramResultMessage : BaseDriveConnectionMessage
    {
        public EraseProgramResultMessage(int channel, int driveNode, List<ushort> result) : base(channel, driveNode)
        {
            Result = result;
        }

        public List<ushort> Result { get; }
    }

    /// <summary>The drive's answer: the data words of its response, null when it gave none.</summary>
    public class RequestRunningModeResultMessage : BaseDriveConnectionMessage
    {
        public RequestRunningModeResultMessage(int channel, int driveNode, List<ushort> result) : base(channel, driveNode)
        {
            Result = result;
        }

        public List<ushort> Result { get; }
    }

    /// <summary>The drive's answer: the data words of its response, null when it gave none.</summary>
    public class ActiveSequenceStateResultMessage : BaseDriveConnectionMessage
    {
        public ActiveSequenceStateResultMessage(int channel, int driveNode, List<ushort> result) : base(channel, driveNode)
        {
            Result = result;
        }

        public List<ushort> Result { get; }
    }

    /// <summary>The drive's answer: the data words of its response, null when it gave none.</summary>
    public class UnlockPasswordResultMessage : BaseDriveConnectionMessage
    {
        public UnlockPasswordResultMessage(int channel, int driveNode, List<ushort> result) : base(channel, driveNode)
        {
            Result = result;
        }

        public List<ushort> Result { get; }
    }

    /// <summary>How the adaptive program on a drive is protected.</summary>
    public enum ApProgramProtectionStatus
    {
        NotEnabled,
        Unlocked,
        Locked,
        ProtectedReadOnly
    }

    /// <summary>Tells that the protection of a drive's adaptive program has changed.</summary>
    public class ApProgramProtectionChangedMessage : BaseDriveConnectionMessage
    {
        public ApProgramProtectionChangedMessage(int channel, int driveNode, ApProgramProtectionStatus status) : base(channel, driveNode)
        {
            Status = status;
        }

        public ApProgramProtectionStatus Status { get; }
    }
}
