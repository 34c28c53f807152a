using Core.Lib.Interface;
using GarrotroCommWrapper;

namespace Core.Modules.OpcServer.DriveControlProfile
{
    /// <summary>
    /// Picks the control profile of a drive. The drive's profile (speed or HVAC) is kept as
    /// ProfileID; the commands set the bits of the drive's command word that they are named by.
    /// </summary>
    internal static class DriveControlProfileSelector
    {
        public static IDriveControlProfile GetControlProfile(IDeviceDrive drive)
        {
            return new CommandWordProfile(drive);
        }

        private sealed class CommandWordProfile : IDriveControlProfile
        {
            public CommandWordProfile(IDeviceDrive drive)
            {
                Drive = drive;
                ProfileID = (DriveControlProfileIdentifier)(drive.Properties?.DriveControlProfile ?? 0u);
            }

            public DriveControlProfileIdentifier ProfileID { get; }

            public IDeviceDrive Drive { get; }

            public void Start() => Write(c => { c.BIT_RunEnable = true; c.BIT_Start = true; });

            public void Stop() => Write(c => c.BIT_Start = false);

            // Taking the run enable away lets the motor coast.
            public void CoastStop() => Write(c => { c.BIT_Start = false; c.BIT_RunEnable = false; });

            public void Reset() => Write(c => c.BIT_Reset = true);

            public void SetLocalControl(bool value) => Write(c => { c.BIT_RequestControl = value; c.BIT_RequestReference = value; });

            /// <summary>
            /// The drive's current command word with the change applied is written back.
            /// </summary>
            private void Write(System.Action<CommandBitField> change)
            {
                var command = new CommandBitField { Word = Drive.GetDriveCommandWord() ?? 0u };
                change(command);
                Drive.SetDriveCommandWord(command.Word);
            }
        }
    }
}
