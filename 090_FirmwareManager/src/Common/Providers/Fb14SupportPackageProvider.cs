/*
 * Locates and reads FB14 service packages stored in an FB14ServicePack folder under the common
 * application data folder. Both public entry points decode a control board type into a
 * ControlBoardFamily and map that family to a fixed file name, using one map for regular service
 * packs and another for memory stick packs. They then build the full path and read the package
 * info. A missing drive, an unknown family, a missing file, no reader or an invalid package each
 * end in FirmwareInfoAndPath.Empty.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.UnicosLoader.PackageReaders;
using FirmwareManager.Common.Models;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace FirmwareManager.Common.Providers
{
    internal class Fb14SupportPackageProvider : IFb14SupportPackageProvider
    {
        private readonly IApplicationFoldersProvider applicationFoldersProvider;
        private readonly IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter;
        private readonly IFileSystem fileSystem;
        private readonly IPackageReaderSelector packageReaderSelector;

        /// <summary>
        /// ZCU 1x and 2x boards are one family here (ZCON, as Core.Lib decodes board names), served by
        /// one file on disk.
        /// </summary>
        private readonly Dictionary<ControlBoardFamily, string> memorySticksServicePacksFileNames =
            new Dictionary<ControlBoardFamily, string>
            {
                { ControlBoardFamily.ZCON, "PartitiontableRewrite_ZCU_1x.lp" },
                { ControlBoardFamily.BCON, "PartitiontableRewrite_BCU_x2.lp" }
            };

        /// <summary>
        /// ZCU 1x and 2x boards share one service pack file. A family missing from this map yields an
        /// empty path and so FirmwareInfoAndPath.Empty.
        /// </summary>
        private readonly Dictionary<ControlBoardFamily, string> servicePackFileNames = new Dictionary<ControlBoardFamily, string>
        {
            { ControlBoardFamily.BCON, "BCU_x2_SP.LP" },
            { ControlBoardFamily.ZCON, "ZCU_1x_SP.LP" }
        };

        public Fb14SupportPackageProvider(IFileSystem fileSystem, IPackageReaderSelector packageReaderSelector,
            IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter, IApplicationFoldersProvider applicationFoldersProvider)
        {
            this.applicationFoldersProvider = applicationFoldersProvider;
            this.controlBoardAndUnitNameConverter = controlBoardAndUnitNameConverter;
            this.fileSystem = fileSystem;
            this.packageReaderSelector = packageReaderSelector;
        }

        /// <summary>
        /// Uses the drive's ControlBoardType to pick the regular service pack. A null drive, or a
        /// drive without properties, returns Empty before the converter is called.
        /// </summary>
        public FirmwareInfoAndPath GetFirmware(IUiDrive drive)
        {
            if (drive == null || drive.DriveProperties == null)
            {
                return FirmwareInfoAndPath.Empty;
            }

            var controlBoardFamily = controlBoardAndUnitNameConverter.DecodeControlBoardFamily(drive.DriveProperties.ControlBoardType);
            var packageFilePath = GetServicePackFilePath(controlBoardFamily);

            return ReadPackageInfo(packageFilePath);
        }

        /// <summary>
        /// Same flow as GetFirmware, but it selects from the memory stick map and takes the board
        /// type string directly instead of a drive.
        /// </summary>
        public FirmwareInfoAndPath GetMemoryStickPackage(string controlBoardType)
        {
            if (string.IsNullOrEmpty(controlBoardType))
            {
                return FirmwareInfoAndPath.Empty;
            }

            var controlBoardFamily = controlBoardAndUnitNameConverter.DecodeControlBoardFamily(controlBoardType);
            var packageFilePath = GetMemoryStickServicePackFilePath(controlBoardFamily);

            return ReadPackageInfo(packageFilePath);
        }

        /// <summary>
        /// Families not in the memory stick map give an empty path rather than a dictionary lookup
        /// exception.
        /// </summary>
        protected internal string GetMemoryStickServicePackFilePath(ControlBoardFamily family)
        {
            if (!memorySticksServicePacksFileNames.ContainsKey(family))
            {
                return string.Empty;
            }

            return GetPackageFilePath(memorySticksServicePacksFileNames[family]);
        }

        /// <summary>
        /// Returns a path only when the file exists at the time of the check, so callers treat an
        /// empty string as not available. A null or empty file name returns empty before any path
        /// is built.
        /// </summary>
        protected internal string GetPackageFilePath(string packageFileName)
        {
            if (string.IsNullOrEmpty(packageFileName))
            {
                return string.Empty;
            }

            var servicePackFolder = fileSystem.Path.Combine(applicationFoldersProvider.ComposerCommonApplicationData, "FB14ServicePack");
            var servicePackFilePath = fileSystem.Path.Combine(servicePackFolder, packageFileName);

            if (fileSystem.File.Exists(servicePackFilePath))
            {
                return servicePackFilePath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Families not in servicePackFileNames give an empty path, which ReadPackageInfo then
        /// turns into Empty.
        /// </summary>
        protected internal string GetServicePackFilePath(ControlBoardFamily family)
        {
            if (!servicePackFileNames.ContainsKey(family))
            {
                return string.Empty;
            }

            return GetPackageFilePath(servicePackFileNames[family]);
        }

        /// <summary>
        /// The reader is chosen per file by packageReaderSelector. A null reader, or info that
        /// fails LpPackageInfo.IsValid, yields Empty, so a returned non-empty result pairs valid
        /// info with a path that existed when it was checked.
        /// </summary>
        private FirmwareInfoAndPath ReadPackageInfo(string packageFilePath)
        {
            if (string.IsNullOrEmpty(packageFilePath))
            {
                return FirmwareInfoAndPath.Empty;
            }

            var packageReader = packageReaderSelector.GetReader(packageFilePath);
            if (packageReader == null)
            {
                return FirmwareInfoAndPath.Empty;
            }

            var servicePackInfo = packageReader.ReadPackageInfo(packageFilePath);
            if (!LpPackageInfo.IsValid(servicePackInfo))
            {
                return FirmwareInfoAndPath.Empty;
            }

            return new FirmwareInfoAndPath(servicePackInfo, packageFilePath);
        }
    }
}
