/*
 * Template for turning a package file into a DriveStartupPackage. The subclass deserializes the
 * file first. The base then fills in the folder, the full file path and the raw XML content. Only
 * after that does it call the subclass's initialization step and then its availability step.
 */
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Utils.Xml;
using System.IO.Abstractions;


namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Creators
{
	public abstract class DriveStartupPackageCreator : PackageCreator
	{
		private readonly IFileSystem _fileSystem;
		private readonly IXmlIoManager _xmlIoManager;

		protected DriveStartupPackageCreator(IFileSystem fileSystem, IXmlIoManager xmlIoManager)
		{
			_fileSystem = fileSystem;
			_xmlIoManager = xmlIoManager;
		}

		public override DriveStartupPackage BuildPackage(string packageFilePath)
		{
			var package = DeserializePackage(packageFilePath);
			package.Path = _fileSystem.Path.GetDirectoryName(packageFilePath);
			package.FileName = packageFilePath;
			// The file is read a second time as XML, and the document's last top-level node
			// becomes the package content.
			var packageContent = _xmlIoManager.LoadXmlDocument(packageFilePath).LastChild;
			package.Content = packageContent;
			PostDeserializationPackgeInitialization(package);
			SetPackageAvailability(package);

			return package;
		}

		protected abstract DriveStartupPackage DeserializePackage(string packagePath);

		protected abstract void PostDeserializationPackgeInitialization(DriveStartupPackage package);

                protected abstract void SetPackageAvailability(DriveStartupPackage package);
        }
}
