using System.Runtime.CompilerServices;
namespace FirmwareManager.Common.Providers
{
    /// <summary>
    /// Checks firmware package signatures against RSA certificates, either from a file path or from
    /// raw certificate bytes.
    /// </summary>
    public interface ICertificateUtil
    {
        /// <summary>
        /// Gets the size of the RSA certificate
        /// </summary>
        /// <param name="certPath">The certificiate path</param>
        /// <returns>Size of the RSA certificate</returns>
        int GetKeySize(string certPath);

        /// <summary>
        /// Verifys the signed data using the certificate
        /// </summary>
        /// <param name="data">Data</param>
        /// <param name="signature">Signature to verify on the data</param>
        /// <param name="certPath">Certificate path</param>
        /// <returns>true if verification succeeds, otherwise false</returns>
        bool VerifyData(byte[] data, byte[] signature, string certPath);

        /// <summary>
        /// Verifys the signed data using the included certificate
        /// </summary>
        /// <param name="data">Data</param>
        /// <param name="signature">Signature to verify on the data</param>
        /// <param name="rawData">A signed data</param>
        /// <returns>true if verification succeeds, otherwise false</returns>
        bool VerifyData(byte[] data, byte[] signature, byte[] rawData);

        /// <summary>
        /// Verifies the marker data has a valid signature
        /// </summary>
        /// <param name="markerData"></param>
        /// <returns>true if verification succeeds, otherwise false</returns>
        bool VerifyMarker(byte[] markerData);
    }
}
