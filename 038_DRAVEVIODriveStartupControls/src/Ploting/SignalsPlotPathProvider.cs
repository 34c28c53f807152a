/*
 * Resolves file paths for a single plot inside a subdirectory named after the plot identifier,
 * using the injected file system abstraction. It also lets the user choose a new measurement file
 * through a save dialog. The constructor fixes that directory, and GetDataFiles lists it without
 * creating it, so EnsureDirectoryExists should run first.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.ResourcesLib;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class SignalsPlotPathProvider : ISignalsPlotPathProvider
    {
		public string Extension;
		private readonly IFileSystem _fileSystem;
		private readonly string _plotIdentyfier;
		private readonly string _dataDirectory;
		public SignalsPlotPathProvider(IFileSystem fileSystem, string dataDirectory, string plotIdentyfier)
		{
			if (string.IsNullOrEmpty(dataDirectory))
				throw new ArgumentException(Texts.ErrorInvalidDataDirectory);

			if (string.IsNullOrEmpty(plotIdentyfier))
				throw new ArgumentException(Texts.ErrorInvalidPlotIdentifier);

			_fileSystem = fileSystem;
			_plotIdentyfier = plotIdentyfier;
			// Example: data directory "D" and identifier "P1" give "D/P1", and GetMainDataFile
			// then returns "D/P1/P1" plus Extension.
			_dataDirectory = FileExtensions.CombinePath(dataDirectory, plotIdentyfier);
			Extension = Texts.PlotFileExtensionMxg;
		}

		public virtual void EnsureDirectoryExists()
		{
			if (!_fileSystem.Directory.Exists(_dataDirectory))
			{
				_fileSystem.Directory.CreateDirectory(_dataDirectory);
			}
		}

		public virtual string[] GetDataFiles()
		{
			var filter = @"*.*";
			return _fileSystem.Directory.GetFiles(_dataDirectory, filter);
		}

		public virtual string GetDirectory()
		{
			return _dataDirectory;
		}

		public virtual string GetMainDataFile()
		{
			var file = _plotIdentyfier + Extension;
			return _fileSystem.Path.Combine(_dataDirectory, file);
		}

		public virtual string GetNewMeasurementFilePath()
		{
			SaveFileDialog sfd = null;
			sfd = new SaveFileDialog();
			sfd.InitialDirectory = GetDirectory();
			sfd.Filter = "(*" + Extension + ")|*" + Extension;
			sfd.RestoreDirectory = true;
			// With the default Extension this strips the whole text, leaving DefaultExt empty;
			// only a reassigned Extension keeps a value here.
			sfd.DefaultExt = Extension.Replace(Texts.PlotFileExtensionMxg, "");
			if (sfd.ShowDialog() == DialogResult.OK)
			{
				return sfd.FileName;
			}

			// Empty string signals the dialog ended without OK.
			return string.Empty;
		}
	}
}
