using System.Collections.Generic;
using System.IO.Abstractions;

using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
	/// <summary>
	/// Finds the update package file for an FSO module type inside the FsoFirmwareUpdate folder
	/// under the common application data path.
	/// </summary>
	public class FsoUpdatePackagePathProvider : IFsoUpdatePackagePathProvider
	{
		protected internal const string fsoFirmwareUpdateFolder = "FsoFirmwareUpdate";

		/// <summary>
		/// Only these module types have a package; any other type gives an empty string.
		/// </summary>
		private static readonly Dictionary<FsoModuleType, string> fsoTypeAndPackageFilenameMap = new Dictionary<FsoModuleType, string>
		{
			{ FsoModuleType.Fso12, "FSO-12 Update Package.dat" },
			{ FsoModuleType.Fso21, "FSO-21 Update Package.dat" },
		};

		private readonly IApplicationFoldersProvider applicationFoldersProvider;
		private readonly IFileSystem fileSystem;
		private readonly ICustomLogger logger;

		public FsoUpdatePackagePathProvider(IFileSystem fileSystem, IApplicationFoldersProvider applicationFoldersProvider, ICustomLogger logger)
		{
			this.logger = logger;
			this.fileSystem = fileSystem;
			this.applicationFoldersProvider = applicationFoldersProvider;
		}

		/// <summary>
		/// Tries to resolve the available FSO firmware update package file for the given <paramref name="fsoType"/> under CommonApplicationData path
		/// </summary>
		/// <param name="fsoType">
		///     The type of FSO when searching for the compatible firmware update package file name which to send (if found) to the drive.
		/// </param>
		/// <returns>The absolute path of the requested FSO update package file from CommonApplicationData folder when found.
		/// If the type has no known package or the requested FSO package file is not found under the base CommonApplicationData path, empty string is returned 
		/// - can be due to CommonApplicationData/FsoFirmwareUpdate folder does not exist. 
		/// </returns>
		public string GetPackageFilePath(FsoModuleType fsoType)
		{
			if (!fsoTypeAndPackageFilenameMap.TryGetValue(fsoType, out var packageFileName))
			{
				logger.Warn($"Could not resolve FSO package file for type {fsoType}");
				return string.Empty;
			}

			return GetPackageFilePath(packageFileName);
		}

		/// <summary>
		/// Empty string means no usable file, whether the name was empty, the folder is missing or
		/// the file does not exist.
		/// </summary>
		protected internal string GetPackageFilePath(string packageFileName)
		{
			if (string.IsNullOrEmpty(packageFileName))
				return string.Empty;

			string updatePackageFolder = fileSystem.Path.Combine(applicationFoldersProvider.ComposerCommonApplicationData, fsoFirmwareUpdateFolder);
			string result = fileSystem
				.Path.Combine(updatePackageFolder, packageFileName);

			// The path is returned only when the file exists at this moment, so a caller may still
			// fail to open it later.
			if (fileSystem.File.Exists(result))
				return result;

			return string.Empty;
		}
	}
}
