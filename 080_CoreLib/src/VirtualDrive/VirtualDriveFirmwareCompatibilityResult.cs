/*
 * Holds the outcome of a firmware lookup: a compatibility state plus the name of the chosen
 * firmware.
 */
namespace Core.Lib.VirtualDrive
{
    public class VirtualDriveFirmwareCompatibilityResult
    {
        /// <summary>
        /// One shared instance with an empty name, returned for every failed lookup. This lets
        /// callers recognise it by reference.
        /// </summary>
        private static readonly VirtualDriveFirmwareCompatibilityResult incompatible =
            new VirtualDriveFirmwareCompatibilityResult(FirmwareCompatibilityState.Incompatible, string.Empty);
        private readonly string firmwareName;
        private readonly FirmwareCompatibilityState state;

        public VirtualDriveFirmwareCompatibilityResult(FirmwareCompatibilityState state, string firmwareName)
        {
            this.firmwareName = firmwareName;
            this.state = state;
        }

        public static VirtualDriveFirmwareCompatibilityResult Incompatible { get { return incompatible; } }

        public string FirmwareName { get { return firmwareName; } }

        public FirmwareCompatibilityState State { get { return state; } }

        /// <summary>
        /// A null value, the shared instance and any result whose state is Incompatible all count
        /// as incompatible.
        /// </summary>
        public static bool IsIncompatible(VirtualDriveFirmwareCompatibilityResult value)
            => value == null || value == Incompatible || value.State == FirmwareCompatibilityState.Incompatible;
    }
}
