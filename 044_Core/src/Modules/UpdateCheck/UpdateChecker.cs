/*
 * Decides whether a newer update applies to the running program. IsNewerVersionAvailableAsync
 * reads the update list from the metadata reader and filters it with IsNewerUpdate, which requires
 * both a matching type and a higher version. On a match it stores that entry's URL in
 * UpdatePackageDownloadLink for callers to read afterwards.
 */
using System;
using System.Threading.Tasks;

using Core.Lib.Interface;
using System.Linq;

namespace Core.Modules.UpdateCheck
{
    public class UpdateChecker : IUpdateChecker
    {
        #region Fields

        private readonly IDriveComposerMetaDataReader driveComposerMetaDataReader = null;

        private readonly IGlobalInfo globalInfo = null;
        private readonly ICustomLogger logger = null;

        #endregion // Fields


        #region PublicProperties

        public Version CurrentDCVersion { get; private set; } = null;

        public string UpdatePackageDownloadLink { get; private set; } = null;

        #endregion // PublicProperties


        #region Constructors

        public UpdateChecker(IDriveComposerMetaDataReader driveComposerMetaDataReader, IGlobalInfo globalInfo, ICustomLogger logger)
        {
            this.driveComposerMetaDataReader = driveComposerMetaDataReader;

            this.globalInfo = globalInfo;
            this.logger = logger;

            CurrentDCVersion = this.globalInfo?.AppVersion;
        }

        #endregion // Constructors


        #region Methods


        #region Private

        /// <summary>
        /// Matching ignores case: DriveComposerEntry accepts only "dc", DriveComposerPro accepts
        /// only "ds", and any other program type accepts nothing.
        /// </summary>
        private bool RelevantUpdateTypeCheck(string type)
        {
            if (globalInfo.Program == ProgramType.DriveComposerEntry && string.Equals(type, "dc", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (globalInfo.Program == ProgramType.DriveComposerPro && string.Equals(type, "ds", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empty or unparseable versions become 0.0, which is never above a non-null app version;
        /// e.g. Pro at 1.2.0 with type "DS", version "1.3" qualifies.
        /// </summary>
        private bool IsNewerUpdate(Update update)
        {
            return RelevantUpdateTypeCheck(update.Type) && globalInfo.AppVersion < update.GetUpdateVersion();
        }
        #endregion // Private

        #region Public

        public async Task<bool?> IsNewerVersionAvailableAsync()
        {
            var driveComposerMetaData = await driveComposerMetaDataReader.ReadMetaDataRecordAsync();

            // Reference comparison against the shared Empty instance, which yields null (unknown).
            if (driveComposerMetaData != DriveComposerMetaRecord.Empty)
            {
                // The first qualifying entry in list order wins, not the highest version.
                var update = driveComposerMetaData.Updates.FirstOrDefault(IsNewerUpdate);
                if (update != null)
                {
                    // Written only on a match, so after false or null the link keeps any earlier
                    // value.
                    UpdatePackageDownloadLink = update.Url;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return null;
        }
        #endregion // Public
        #endregion // Methods
    }
}
