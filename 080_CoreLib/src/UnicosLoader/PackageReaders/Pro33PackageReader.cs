/*
 * Package reader for the PRO 33 drive type. Support is granted when any drive name parses exactly,
 * ignoring case, to PRO 33; all other names are skipped.
 */
using Core.Lib.UnicosLoader.Models;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;
using Unity;
using Core.Lib.UnicosLoader.Managers;
using System.Collections.Generic;

namespace Core.Lib.UnicosLoader.PackageReaders {
    internal class Pro33PackageReader : BasePackageReader {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Pro33PackageReader(IFileSystem fileSystem, IUnityContainer container, IDeviceNameToTypeParser deviceNameToTypeParser) : base(fileSystem, container, deviceNameToTypeParser) { }

        public override List<DeviceType> SupportedDevices {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return new List<DeviceType> { DeviceType.PRO_33 };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override OperationResult IsDrivesSupported(List<string> driveNames) {
            // An absent or empty name list is treated as supported, which is the opposite of the
            // ACS880 reader.
            if(driveNames == null || driveNames.Count == 0) {
                return OperationResult.SuccessResult;
            }
            foreach(var driveName in driveNames) {
                // Only exact parsing is used here. "pro 33" matches, but "PRO 33 drive" and
                // "PRO33" both give Unknown and are skipped.
                var type = DeviceNameToTypeParser.TryExactParse(driveName);
                if(type != DeviceType.Unknown) {
                    if(this.SupportedDevices.Contains(type)) {
                        return OperationResult.SuccessResult;
                    }
                }
            }
            // Reached only when no name is an exact PRO 33 match.
            return OperationResult.NotSupported;
        }
    }
}
