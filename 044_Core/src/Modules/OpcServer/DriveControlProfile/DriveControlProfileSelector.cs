using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;

namespace Core.Modules.OpcServer.DriveControlProfile
{
    /// <summary>
    /// Picks the control profile of a drive. The drive's profile (speed or HVAC) is kept as
    /// ProfileID; the commands are written to the drive's control items on its server, under the
    /// names the OPC drive reads them by (Control.Start, .Stop, .Reset, .Local).
    /// </summary>
    internal static class DriveControlProfileSelector
    {
        public static IDriveControlProfile GetControlProfile(IDeviceDrive drive)
        {
            return new ControlItemProfile(drive);
        }

        private sealed class ControlItemProfile : IDriveControlProfile
        {
            public ControlItemProfile(IDeviceDrive drive)
            {
                Drive = drive;
                ProfileID = (DriveControlProfileIdentifier)(drive.Properties?.DriveControlProfile ?? 0u);
            }

            public DriveControlProfileIdentifier ProfileID { get; }

            public IDeviceDrive Drive { get; }

            public void Start() => Write("Start", true);

            public void Stop() => Write("Stop", true);

            public void CoastStop() => Write("CoastStop", true);

            public void Reset() => Write("Reset", true);

            public void SetLocalControl(bool value) => Write("Local", value);

            private void Write(string item, object value)
            {
                (Drive.Server as IServer)?.WriteValues(new[] { OpcAddress.CreateString(Drive.Channel, Drive.DriveNode, "Control." + item) }, new[] { value }, out _);
            }
        }
    }
}
