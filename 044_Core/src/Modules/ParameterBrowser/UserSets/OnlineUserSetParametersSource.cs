using System;
using System.IO;
using Core.Interfaces;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// This parameter source handles the online loading of the parameters for the user set in the drive.
    /// </summary>
    internal class OnlineUserSetParametersSource : BaseUserSetParametersSource
    {
        /// <summary>
        /// Constructor of default Online User Set Parameters Source,
        /// setting the virtual drive file system to be used.
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="virtualDriveFileSystem"></param>
        /// <param name="virtualUserSetsManager"></param>
        /// <param name="configurationReader"></param>
        /// <param name="masterParametersSource"></param>
        /// <param name="userSetIndex"></param>
        public OnlineUserSetParametersSource(ICustomLogger logger, IDriveFileSystem virtualDriveFileSystem,
            IVirtualUserSetsManager virtualUserSetsManager, IUserSetsConfigurationReader configurationReader,
            IMasterParametersSource masterParametersSource, int userSetIndex)
            : base(masterParametersSource, virtualDriveFileSystem, virtualUserSetsManager, configurationReader, logger,
                userSetIndex)
        {
        }

        /// <summary>
        /// This method handles the complete logic for creating the user set parameters
        /// </summary>
        /// <returns></returns>
        public override bool LoadParameters()
        {
            // The method returns true only when the master parameters were saved, the user sets
            // were loaded and the master user set was reset; any exception is logged and turns
            // into false.
            bool retVal;
            Logger.Info("Start loading the Online User Set parameters");

            try
            {
                // first copy the complete parameters from the Master User Set to the external user set in the parameters root folder of the VD
                // we don't need the Xchange standard, because the cotrol files will be empty, so it's not possible to copy only
                // the export parameters into the virtual user set
                if (!SaveParametersToUserSet(this.MasterParametersSource.ParameterSource))
                {
                    Logger.Info("Loading the Online User Set parameters failed");

                    retVal = false;
                    return retVal;
                }

                // A failed load is only logged here, but it still makes the result false and,
                // through short-circuit evaluation, stops the reset below from running.
                bool userSetsLoaded = this.LoadUserSets();
                if (!userSetsLoaded)
                {
                    Logger.Info("Loading the Online User Set failed");
                }

                // all data from the master user set has been store in the virtual drive
                // Reset the master user set back to defaults
                // In case of a disable request it's mandatory; for a readonly request it's needed to be sure that no files in the master user set has been modified
                retVal = userSetsLoaded && this.MasterParametersSource.ResetUserSet(this.UserSetIndex);
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed here, so callers see a failure only through the
                // returned false.
                Logger.Error(ex.ToString());
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// This method handles the copy process from the master user set files int othe temporary user set files in the virtual drive
        /// </summary>
        /// <param name="sourceUserSetIndex"></param>
        /// <returns></returns>
        protected override bool TransferFilesFromMasterToVirtual(int sourceUserSetIndex)
        {
            Logger.Info($"Start transferring the files of user set {sourceUserSetIndex} from the master user set");
            Logger.Info($"User Set Index: {this.UserSetIndex}, master parameters source: {this.MasterParametersSource}");

            IDeviceDrive virtualDrive = this.GetVirtualDrive();
            if (virtualDrive == null)
            {
                Logger.Info("No virtual drive available for the user set transfer");
                return false;
            }

            // Both user set files are written with the same size limit of 3, passed as the maximum
            // user set size to WriteFileToVirtualDrive.
            const uint defaultMaxUserSetSize = 3;

            // copy the export file from the master user set
            string srcFileName = ConfigurationReader.GetExternalUserSetFileName(sourceUserSetIndex);
            // The export file goes first; if it fails, the user set file is never copied, so the
            // virtual drive never receives the second file without the first.
            string dstFileName = this.ExternalUserSetFileName;

            if (!this.WriteUserSetFile(virtualDrive, srcFileName, dstFileName, defaultMaxUserSetSize))
            {
                Logger.Info("Failed to copy the user set file");

                // when copy fails, we don't know if the file contains a valid user set definition
                // so we leave the Virtual Drive and will not be used for a user set switch
                return false;
            }

            // copy the user set file from the master user set
            srcFileName = ConfigurationReader.GetUserSetFileName(sourceUserSetIndex);
            // The source name comes from the given sourceUserSetIndex, while the destination name
            // is this source's own UserSetFileName, so a file can be copied from one index to
            // another.
            dstFileName = this.UserSetFileName;

            if (!this.WriteUserSetFile(virtualDrive, srcFileName, dstFileName, defaultMaxUserSetSize))
            {
                Logger.Info("Failed to copy the user set file");

                // when copy fails, we don't know if the file contains a valid user set definition
                // so we leave the Virtual Drive and will not be used for a user set switch
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the master read gives null or the virtual drive write fails; nothing
        /// is written when the read fails.
        /// </summary>
        private bool WriteUserSetFile(IDeviceDrive virtualDrive, string srcFileName, string dstFileName, uint UserSetMaxSize)
        {
            Logger.Info("Copy file " + srcFileName + " from the master user set to " + dstFileName + " in the virtual drive");

            // to copy just load all bytes from the Master User Set and store
            // them in the virtual drive
            // data contains the data of the src file
            byte[] data = (byte[])this.MasterParametersSource.ReadUserSet(srcFileName);
            // A null result is treated as a failed read; the cast above throws if ReadUserSet
            // returns a non-null value that is not a byte array, and LoadParameters catches that.
            if (data == null)
            {
                Logger.Info("Transfer File from Master to Virtual failed for file " + srcFileName + ".");

                return false;
            }

            if (!this.WriteFileToVirtualDrive(data, dstFileName, virtualDrive, UserSetMaxSize))
            {
                // only sapi fails no exceptions expected
                // or it is the useset2, which is not in the parameter folder
                Logger.Info("Failed to write data to the virtual drive for file " + dstFileName + ".");

                // an error when save the user set, is critical
                // the failure of the file is unexptecd, because we have already copied all files from 
                // the master user set
                return false;
            }

            return true;
        }
    }
}
