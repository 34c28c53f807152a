/*
 * Package reader for the ACS880 and HES880 drive types. It loosely parses each drive name and
 * accepts the package as soon as one name maps to a listed type. Names that do not parse, or that
 * parse to other types, are skipped.
 */
using Core.Lib.UnicosLoader.Models;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;
using Unity;
using Core.Lib.UnicosLoader.Managers;
using System.Collections.Generic;

namespace Core.Lib.UnicosLoader.PackageReaders {
    internal class ACS880PackageReader : BasePackageReader {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ACS880PackageReader(IFileSystem fileSystem, IUnityContainer container, IDeviceNameToTypeParser deviceNameToTypeParser) : base(fileSystem, container, deviceNameToTypeParser) { }

        public override List<DeviceType> SupportedDevices {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // A new list is built on every read, so a caller changing the list cannot alter
                // later support checks.
                return new List<DeviceType> { DeviceType.ACS880, DeviceType.HES880 };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override OperationResult IsDrivesSupported(List<string> driveNames) {
            // No drive names means not supported here, which is the opposite of the PRO 33 reader.
            if(driveNames == null || driveNames.Count == 0) {
                return OperationResult.NotSupported;
            }
            foreach(var driveName in driveNames) {
                // TryParse accepts substrings, so "ACS880-01" counts as ACS880.
                var type = DeviceNameToTypeParser.TryParse(driveName);
                if(type != DeviceType.Unknown) {
                    if(this.SupportedDevices.Contains(type)) {
                        return OperationResult.SuccessResult;
                    }
                }
            }
            return OperationResult.NotSupported;
        }
    }
}
