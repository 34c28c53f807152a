/*
 * Constants for five FSO file names: three .bin images and two .dat files.
 */
namespace FirmwareManager.FSO
{
    public static class FsoFileNames
    {
        public const string CPU1FIRM = "CPU1FIRM.bin";
        public const string CPU2FIRM = "CPU2FIRM.bin";
        public const string FPGAFIRM = "FPGAFIRM.bin";
        public const string FSOVERS = "FSO_VERS.dat";
        public const string FSODYN = "FSO_DYN.dat";
    }
}
