using Ionic.Zip;

namespace Core.Lib.Files.Zip
{
    /// <summary>
    /// Provides a method to check whether a ZipEntry is not designed to cause a Zip Slip attack.
    /// </summary>
    public interface IZipSlipChecker
    {
        /// <summary>
        /// Returns whether the file represented by the given ZipEntry is designed to cause a Zip Slip attack when
        /// extracted to the given folder. Returns null if it cannot be determined.
        /// </summary>
        /// <param name="entry">ZipEntry of the file to be checked for Zip Slip attack.</param>
        /// <param name="attemptedExtractPath">
        /// Intended (potentially designed for Zip Slip attack) file path for the file represented
        /// by the given ZipEntry instance.
        /// </param>
        /// <returns>
        /// true if the given Zip entry is potentially designed to cause Zip Slip attack when extracted to the given
        /// location; false if not; null if it cannot be determined.
        /// </returns>
        bool? IsZipSlip(ZipEntry entry, string attemptedExtractPath);

        /// <summary>
        /// Returns whether the file represented by the given ZipEntry is designed to cause a Zip Slip attack when
        /// extracted to the given folder. Returns null if it cannot be determined.
        /// </summary>
        /// <param name="zipEntryFileName">Name of the file to be checked for Zip Slip attack. (Zip entry file name)</param>
        /// <param name="attemptedExtractPath">
        /// Intended (potentially designed for Zip Slip attack) file path for the file represented by the given
        /// zipEntryFileName.
        /// </param>
        /// <returns>
        /// true if the given Zip entry is potentially designed to cause Zip Slip attack when extracted to the given
        /// location; false if not; null if it cannot be determined.
        /// </returns>
        bool? IsZipSlip(string zipEntryFileName, string attemptedExtractPath);
    }
}
