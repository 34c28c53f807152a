using Core.Lib.Interface;
using System.Collections.Generic;

namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Interface containing methods for checking if TLS version is valid.
    /// </summary>
    public interface ITLSVersionCheck
    {
        /// <summary>
        ///     Determines if TLS version used on windows is valid for Https drive connection. If TLS version is not valid returns false and shows a error message.
        /// </summary>
        /// <param name="isHttpsErrorMessageShown">If this argument is false method will show error message</param>
        /// <returns>True if TLS version is valid for Https drive connection.</returns>
        bool IsWindosTLSVersionValid(bool isHttpsErrorMessageShown);

        /// <summary>
        ///     Removes Https connection type drives if TLS version used on windows is not valid
        /// </summary>
        /// <param name="drives">Drives from which https connection type drives will be removed</param>
        /// <param name="isHttpsErrorMessageShown">Out, true if TLS version is valid for Https drive connection.</param>
        void RemoveHttpsDrivesBasedOnTLSVersion(List<IUiDrive> drives, ref bool isHttpsErrorMessageShown);
    }
}
