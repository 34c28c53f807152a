using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO.Abstractions;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.UnicosLoader.PackageReaders;
using FirmwareManager.Common.Models;

namespace FirmwareManager.Common.Providers
{
    /// <summary />
    internal class Fb14SupportPackageProvider : IFb14SupportPackageProvider
    {
        #region Fields

        private IApplicationFoldersProvider? applicationFoldersProvider;
        private IControlBoardAndUnitNameConverter? controlBoardAndUnitNameConverter;
        private IFileSystem? fileSystem;
        private Dictionary<ControlBoardFamily, string>? fileNameMemoryStickServicePackage;
        /// <summary>
        /// Only this field is never reassigned after construction; the others are nullable but
        /// always set in the constructor, which is why they are dereferenced with "!".
        /// </summary>
        private IPackageReaderSelector packageReaderSelector;
        private Dictionary<ControlBoardFamily, string>? serviceMemoryPackLookup;

        #endregion Fields

        #region Constructors

        /// <summary />
        [SuppressMessage("", "UseAppropriateDependencyInjectionPatterns", Justification = Justifications.ConstructorInjection)]
        public Fb14SupportPackageProvider(
            IFileSystem fileSystem,
            IPackageReaderSelector packageReaderSelector,
            IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter,
            IApplicationFoldersProvider applicationFoldersProvider)
        {
            this.packageReaderSelector = packageReaderSelector;
            // Only PAP and POS are mapped; any other family decoded from the board type finds no
            // firmware package and ends up as Empty.
            this.serviceMemoryPackLookup = new Dictionary<ControlBoardFamily, string> { [ControlBoardFamily.PAP] = "FB14-FAResource.lp", [ControlBoardFamily.POS] = "FB14-POS-FAResource.lp" };
            this.controlBoardAndUnitNameConverter = controlBoardAndUnitNameConverter;
            this.fileSystem = fileSystem;
            this.applicationFoldersProvider = applicationFoldersProvider;
            // Same two families as the firmware lookup, but naming the memory-stick service
            // packages instead.
            this.fileNameMemoryStickServicePackage = new Dictionary<ControlBoardFamily, string> { [ControlBoardFamily.POS] = "ServicePack-FB14-POS-Resource.lp", [ControlBoardFamily.PAP] = "ServicePack-FB14-Resource.lp" };
        }

        #endregion Constructors

        #region Methods

        /// <remarks />
        public FirmwareInfoAndPath GetFirmware(IDrive drive)
        {
            ControlBoardFamily controlBoardFamily;

            if (drive != null && drive.DriveProperties != null)
            {
                // The drive's control board type string is reduced to a family, which alone
                // selects the package file name.
                controlBoardFamily = controlBoardAndUnitNameConverter!.DecodeControlBoardFamily(drive.DriveProperties.ControlBoardType);
                return ReadFirmwareInfo(GetServicePackFilePath(controlBoardFamily));
            }
            else
            {
                return FirmwareInfoAndPath.Empty;
            }
        }

        /// <remarks />
        public FirmwareInfoAndPath GetMemoryStickPackage(string controlBoardType)
        {
            ControlBoardFamily controlBoardFamily;

            // Null or empty board types return Empty before decoding, so the converter is never
            // called with them.
            if (string.IsNullOrEmpty(controlBoardType))
            {
                return FirmwareInfoAndPath.Empty;
            }

            controlBoardFamily = controlBoardAndUnitNameConverter!.DecodeControlBoardFamily(controlBoardType);
            return ReadFirmwareInfo(GetMemoryStickServicePackFilePath(controlBoardFamily));
        }

        /// <summary>
        /// Retrieves the memory stick service package file path for the specified control board family.
        /// </summary>
        /// <param name="family">
        /// The control board family for which to retrieve the memory stick service package file path.
        /// </param>
        /// <returns>
        /// The memory stuck service package file path for the specified control board family.
        /// If the memory stick service package is not found for the specified control board family, returns an empty string.
        /// </returns>
        protected internal string GetMemoryStickServicePackFilePath(ControlBoardFamily family)
        {
            // An unmapped family returns an empty path, which ReadFirmwareInfo turns into Empty.
            if (!fileNameMemoryStickServicePackage!.ContainsKey(family))
            {
                return string.Empty;
            }

            return GetPackageFilePath(fileNameMemoryStickServicePackage[family]);
        }

        /// <summary>
        /// Retrieves the full file path for a given package file name.
        /// </summary>
        /// <param name="packageFileName">
        /// The name of the package file for which to retrieve the full file path.
        /// </param>
        /// <returns>
        /// The full file path of the package file if it exists;
        /// otherwise, returns an empty string.
        /// </returns>
        protected internal string GetPackageFilePath(string packageFileName)
        {
            string filePath;

            if (string.IsNullOrEmpty(packageFileName))
            {
                return string.Empty;
            }

            // Packages are looked up only in the "Packages" subfolder of the common application
            // data folder, e.g. that folder plus "Packages" plus "FB14-FAResource.lp".
            filePath = fileSystem!.Path.Combine(applicationFoldersProvider!.ComposerCommonApplicationData, "Packages", packageFileName);
            // The path is returned only if the file exists, so a missing package gives an empty
            // string instead of a path that would fail later.
            if (fileSystem!.File.Exists(filePath))
            {
                return filePath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Retrieves the file path of the service package for the specified control board family.
        /// </summary>
        /// <param name="family">
        /// The control board family.
        /// </param>
        /// <returns>
        /// The file path of the service package for the specified control board family.
        /// If the service package for the specified family is not found, an empty string will be returned.
        /// </returns>
        protected internal string GetServicePackFilePath(ControlBoardFamily family)
        {
            if (!serviceMemoryPackLookup!.ContainsKey(family))
            {
                return string.Empty;
            }

            return GetPackageFilePath(serviceMemoryPackLookup[family]);
        }

        /// <summary>
        /// Every failure (no path, no matching reader, invalid package info) collapses into Empty,
        /// so callers need only compare against Empty.
        /// </summary>
        private FirmwareInfoAndPath ReadFirmwareInfo(string filePath)
        {
            LpPackageInfo packageInfo;
            IPackageReader? packageReader;
            if (string.IsNullOrEmpty(filePath))
            {
                return FirmwareInfoAndPath.Empty;
            }

            // The reader is chosen from the file path; a file no reader accepts yields Empty
            // rather than an exception here.
            packageReader = packageReaderSelector.GetReader(filePath);
            if (packageReader == null)
            {
                return FirmwareInfoAndPath.Empty;
            }

            packageInfo = packageReader.ReadPackageInfo(filePath);
            // The package is read but rejected when its info fails validation, so a returned
            // FirmwareInfoAndPath always carries valid info and an existing path.
            if (!LpPackageInfo.IsValid(packageInfo))
            {
                return FirmwareInfoAndPath.Empty;
            }

            return new FirmwareInfoAndPath(packageInfo, filePath);
        }

        #endregion Methods
    }
}
