/*
 * Checks whether a given drive's memory chipset type is supported.
 */
namespace Core.Lib.Interface {
    public interface IDriveFeaturesVerifier {
        bool IsMemoryChipsetTypeSupported(IDeviceDrive drive);
    }
}
