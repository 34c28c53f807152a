/*
 * Produces drive parameter sources either from a server, by channel and node or by drive name, or
 * from a file whose extension picks the reader. File loads end with a shared step that stamps the
 * result's drive properties as coming from a file. The class keeps no state beyond the server
 * handed to its constructor.
 */
using Core.Common;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Import;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using System;
using System.IO;
using System.Windows;

using Core.Utils;

namespace Core.Modules.Repository {
    public class RepositoryViewModel : IRepository {

        #region private Fields

        /// <summary>
        /// Set once in the constructor; the public channel/node and drive-name overloads of Load
        /// delegate to it.
        /// </summary>
        private IServer parameterservice;

        #endregion Fields

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0022:Methodenaufruf verwenden statt Eigenschaft", Justification = "<Pending>")]
        public RepositoryViewModel(IServer server) {
            this.parameterservice = server;
        }

        #region Methods

        public IDriveParameterSource Load(int channel, int node) {
            return parameterservice.GetParameterSource(channel, node);
        }

        public IDriveParameterSource Load(FileInfo file) {
            IDriveParameterSource result = null;

            // The extension is lowercased first, so ".ZIP" and ".zip" take the same branch; any
            // extension not listed here throws instead of returning null.
            switch (file.Extension.ToLowerInvariant()) {
                case ".archive":
                    // Only this branch checks that the file exists; a missing archive shows a
                    // localized error box with the full path and yields null rather than an
                    // exception.
                    if (File.Exists(file.FullName)) {
                        result = (IDriveParameterSource)ParameterReader.ReadDriveParametersZip(file.FullName);
                    }
                    else {
                        MessageBox.Show(InstanceContainer.Localization.GetTranslation("RepositoryViewModel_MessageBox_FileRead") +
                            "\n\r" + file.FullName,
                            InstanceContainer.Localization.GetTranslation("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                        result = null;
                    }
                    break;
                case ".zip":
                case ".dsp":
                    // A ".zip" here is read with the drive-studio reader, not the archive reader
                    // used for ".archive"; so is the Drive Studio parameter file (a text file with
                    // "#DSP" headers), which the browser's open dialogs offer and its restore puts
                    // back into the navigation.
                    var dst = (DriveStudioFileData)(new DriveStudioParameterFileReader(Logger.Instance)).ReadParameterData(file.FullName);
                    result = new FileParameterSourceACSM1(dst.ParameterGroupList, dst.DriveProperties);

                    break;
                // Drive-window files are opened as text and parsed by their own reader, but the
                // result is wrapped in the same source type as the ".zip"/".dsp" branch.
                case ".drv":
                    var fileReader = new DriveWindowParameterFileReader();
                    StreamReader reader = File.OpenText(file.FullName);
                    var driveData = (DriveStudioFileData)fileReader.ReadParameterData(reader, file.FullName);

                    result = new FileParameterSourceACSM1(driveData.ParameterGroupList, driveData.DriveProperties);
                    break;
                case ".uff": 
                    result = (IDriveParameterSource)ParameterReader.ReadDriveParameters(file.FullName);
                    break;

                default:
                    throw new ApplicationException("Datei hat einen nicht unterstützten Datentyp!");
            }
            // A null result only comes from the missing-archive case; otherwise the source records
            // the file's full path, is marked as file-based and gets an empty address.
            if (result != null) {
                result.DriveProperties.OrginalFileName = file.FullName;
                result.DriveProperties.SourceType = DataSourceType.File;
                result.DriveProperties.Address = string.Empty;
            }
            return result;
        }

        public IDriveParameterSource Load(string driveName) {
            return parameterservice.GetParameterSource(driveName);
        }

        /// <summary>
        /// Reached only through an IRepository reference, this overload ignores the stored server
        /// and queries the one passed in.
        /// </summary>
        IDriveParameterSource IRepository.Load(int channel, int node, IServer server) {
            return server.GetParameterSource(channel, node);
        }

        #endregion Methods
    }
}
