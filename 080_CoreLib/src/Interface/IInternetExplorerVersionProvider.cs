/*
 * Reports the Internet Explorer version and service version, and provides Empty and Minimum
 * versions to compare them against.
 */
using System;

namespace Core.Lib.Interface {
    public interface IInternetExplorerVersionProvider {
        #region Properties

        Version Empty { get; }

        Version Minimum { get; }
        #endregion Properties

        #region Methods

        Version GetSvcVersion();

        Version GetVersion();

        #endregion Methods
    }
}
