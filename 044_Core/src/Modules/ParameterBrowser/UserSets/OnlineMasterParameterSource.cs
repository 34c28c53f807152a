/*
 * Serves a master parameter set on a live drive addressed by channel and node. Every property
 * resolves the drive again through the server via GetDeviceDrive. GetDeviceDrive yields null
 * unless the drive exists, is connected and has an authenticated user, so properties return null
 * when it is unavailable. User set files are read and written through the drive file system, which
 * this object disposes.
 */
using Core.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets
{
    internal class OnlineMasterParameterSource : MasterParametersSource
    {
        private readonly int _channel;

        private readonly int _driveNode;

        private readonly IServer _server;
        private IDriveFileSystem _fileSystem;

        /// <summary>The parameter names are the ones the master source factory overrides.</summary>
        public OnlineMasterParameterSource(ICustomLogger logger, IUserSetsConfigurationReader configurationReader, string identifier,
            int channel, int node, IServer server, IDriveFileSystem fileSystem)
            : base(logger, configurationReader, identifier)
        {
            _channel = channel;
            _driveNode = node;
            _server = server;
            _fileSystem = fileSystem;
        }

        public override DriveProperties DriveProperties
        {
            get
            {
                // No usable drive, whether absent, disconnected or unauthenticated, gives null
                // instead of throwing.
                IDeviceDrive deviceDrive = GetDeviceDrive();
                if (deviceDrive == null)
                {
                    return null;
                }

                return deviceDrive.Properties;
            }
        }

        /// <summary>
        /// A drive that is connected but has no authenticated user still counts as not connected
        /// here.
        /// </summary>
        public override bool IsConnected => GetDeviceDrive() != null;

        /// <summary>
        /// When the drive is unavailable, the null name formats as empty; for channel 2 and node 5
        /// this gives "Master Parameter Set(2, 5) at ".
        /// </summary>
        public override string Name =>
            string.Format("Master Parameter Set({1}, {2}) at {0}", DriveProperties?.Name, _channel,
                _driveNode);

        public override IDriveParameterSource ParameterSource
        {
            get
            {
                IDeviceDrive deviceDrive = GetDeviceDrive();
                if (deviceDrive == null)
                {
                    return null;
                }

                return deviceDrive.GetParameterSource();
            }
        }

        public override byte[] ReadUserSet(string userSetFileName)
        {
            // Unlike WriteUserSet, the file name goes to the file system without an empty check.
            return _fileSystem.ReadFileContent(_channel, _driveNode, userSetFileName);
        }

        public override string ToString()
        {
            return string.Format(@"OMSrc({0}): {1} - Ch {2}, Node {3}", "Online", Identifier, _channel, _driveNode);
        }

        public override bool WriteUserSet(string userSetFileName, byte[] content)
        {
            if (string.IsNullOrEmpty(userSetFileName))
            {
                return false;
            }
            return _fileSystem.WriteFile(content, userSetFileName, _channel, _driveNode, string.Empty);
        }

        /// <summary>
        /// The base class is disposed first; clearing the field afterwards keeps a second Dispose
        /// from disposing the file system again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_fileSystem != null)
            {
                _fileSystem.Dispose();
            }
            _fileSystem = null;
        }

        private IDeviceDrive GetDeviceDrive()
        {
            // The explicit cast throws InvalidCastException if the server returns an object that
            // does not implement IDeviceDrive.
            IDeviceDrive deviceDrive = (IDeviceDrive)_server.GetDrive(_channel, _driveNode);
            if (deviceDrive == null)
            {
                return null;
            }
            if (!deviceDrive.IsConnected)
            {
                return null;
            }
            if (!deviceDrive.IsUserAuthenticated)
            {
                return null;
            }
            return deviceDrive;
        }
    }
}
