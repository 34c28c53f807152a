/*
 * Constant file names for FSO files: CPU1, CPU2 and FPGA firmware binaries, plus two data files.
 */
namespace FirmwareManager.FSO
{
    public static class FsoFileNames
    {
        public const string CPU1FIRM = "CPU1FIRM.bin";
        public const string CPU2FIRM = "CPU2FIRM.bin";
        public const string FPGAFIRM = "FPGAFIRM.bin";
        public const string FSODYN = "FSO_DYN.dat";

        public const string FSOVERS = "FSO_VERS.dat";
    }
}
