using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System;

namespace DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase
{
    /// <summary>
    /// Class to handle drive software database export parameters list
    /// </summary>
    [UrlSelector(typeof(DriveSwDBFileUrlSelector), "Drive SwDB Export")]
    public class DriveSoftwareParametersSource : ParametersSourceAdapter
    {
        /// <summary>
        /// Hides the base provider with the export-reader type; it is null if the base provider is
        /// some other type, so the accessors below would then throw.
        /// </summary>
        private new DriveSoftwareExportReader ParametersProvider => base.ParametersProvider as DriveSoftwareExportReader;

        public DriveSoftwareParametersSource(DriveSoftwareExportReader reader) : base(reader)
        {
        }

        /// <summary>
        /// gets/sets the software info provider
        /// </summary>
        public ISoftwareInfoProvider SoftwareInfoProvider
        {
            get { return ParametersProvider.SoftwareInfoProvider; }
            set { ParametersProvider.SoftwareInfoProvider = value; }
        }

        #region Public Methods

        /// <summary>
        /// Loads the source for the list of parameters
        /// </summary>
        /// <param name="url">Name of the file to be opened</param>
        public override void Load(string url)
        {
            // A url may list several files separated by semicolons; each is loaded in turn into
            // the same provider, in the order given.
            var files = url.Split(new[] { ';' });

            for (int i = 0; i < files.Length; i++)
            {
                var cfgFileName = files[i];
                ParametersProvider.Load(cfgFileName);
            }
        }

        #endregion
    }
}
