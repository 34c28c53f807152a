/*
 * Chooses the reader for a package file by asking each registered reader in turn whether the file
 * is compatible.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Lib.UnicosLoader.Models;

namespace Core.Lib.UnicosLoader.PackageReaders
{
    /// <summary>
    /// Default implementation of the reader selector
    /// </summary>
    internal class PackageReaderSelector : IPackageReaderSelector
    {
        private readonly IEnumerable<IPackageReader> _readers;

        public PackageReaderSelector(IEnumerable<IPackageReader> readers)
        {
            _readers = readers;
        }

        public IPackageReader GetReader(string packageFileName)
        {
            // The readers are tried in enumeration order and the search stops at the first
            // success, so registration order decides which reader wins. The result is null when
            // none accepts the file.
            return _readers.FirstOrDefault(x => x.IsPackageCompatible(packageFileName) == OperationResult.SuccessResult);
        }
    }
}
