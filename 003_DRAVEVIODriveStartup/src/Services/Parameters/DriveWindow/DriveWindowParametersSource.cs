/*
 * Wraps a DriveWindow export reader as a parameters source chosen through a URL selector. It
 * exposes the reader's software info provider and can load several export files from one URL
 * string.
 */
using System;
using DRAVEVIO.DriveStartup.DriveConnectorAPI;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.DriveStartup.Services.Parameters.DriveWindow
{
    [UrlSelector(typeof(DriveWindowFileUrlSelector), "DriveWindow Export")]
    public class DriveWindowParametersSource : ParametersSourceAdapter
    {
        public DriveWindowParametersSource(DriveWindowExportReader reader) : base(reader)
        {
        }

        public ISoftwareInfoProvider SoftwareInfoProvider
        {
            get { return ((DriveWindowExportReader)ParametersProvider).SoftwareInfoProvider; }
            set { ((DriveWindowExportReader)ParametersProvider).SoftwareInfoProvider = value; }
        }

        public override void Load(string url)
        {
            // The url holds file paths separated by semicolons, so "a;b" loads a and then b into
            // the same reader, in that order.
            var files = url.Split(';');

            foreach (string file in files)
            {
                ((DriveWindowExportReader) ParametersProvider).Load(file);
            }
        }
    }
}
