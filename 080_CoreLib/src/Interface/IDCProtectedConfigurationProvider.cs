/*
 * Declares a pair of methods that encrypt or decrypt configuration data, each taking a stream and
 * returning a stream.
 */
namespace Core.Lib.Interface {
    using System.IO;

    public interface IDCProtectedConfigurationProvider {
        #region Methods

        Stream Decrypt(Stream data);
        Stream Encrypt(Stream data);

        #endregion Methods
    }
}
