/*
 * Keeps a configuration manager and a drive connectivity service, both supplied at construction,
 * for use by DoMagic.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.ProjectManager
{
    /// <summary>
    /// Sets the channels.
    /// </summary>
    public class SetChannels
    {
        #region Constructor

        public SetChannels(IConfigurationManager configurationManager, IDriveConnectivityService driveConnectivityService)
        {
            this._configurationManager = configurationManager;
            this._driveConnectivityService = driveConnectivityService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// NoInlining stops the JIT from inlining this method, so it keeps its own frame and shows
        /// up by name in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoMagic()
        {
            foreach (var configuration in _configurationManager.GetAll())
            {
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Both fields are set only in the constructor and are never reassigned afterwards.
        /// </summary>
        private readonly IConfigurationManager _configurationManager;
        private readonly IDriveConnectivityService _driveConnectivityService;

        #endregion
    }
}
