using System.Linq;
using Core.Lib.UnicosLoader.Models;

namespace FirmwareManager.Common.Models
{
    /// <summary>
    /// Model for input parameters for Firmware Upload.
    /// </summary>
    public class FirmwareUploadInput
    {
        /// <summary>
        /// Property for type of current empty model.
        /// </summary>
        private static readonly FirmwareUploadInput empty = new FirmwareUploadInput(LpPackageInfo.Empty, string.Empty);

        /// <summary>
        /// Gets property for type of current empty model.
        /// </summary>
        public static FirmwareUploadInput Empty => empty;

        /// <summary>
        /// Property for Package Info.
        /// </summary>
        private readonly LpPackageInfo packageInfo;

        /// <summary>
        /// Property for path of ".lp" file.
        /// </summary>
        private readonly string path;

        /// <summary>
        /// Property for the selected Software Set for uploading.
        /// </summary>
        private SoftwareSetInfo selectedSoftwareSet;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUploadInput"/> class.
        /// </summary>
        /// <param name="package">Received package info.</param>
        /// <param name="path">Path to received .lp file.</param>
        public FirmwareUploadInput(LpPackageInfo package, string path)
        {
            // Package and path are fixed after construction, while the selected software set can
            // be changed by the user before upload.
            this.packageInfo = package;
            this.path = path;
            // Preselects the first software set marked as default; the result is null when the
            // package is null or none is marked default.
            this.SelectedSoftwareSet = package?.SoftwareSets.FirstOrDefault(x => x.IsDefault);
        }

        /// <summary>
        /// Gets Package Info.
        /// </summary>
        public LpPackageInfo PackageInfo => this.packageInfo;

        /// <summary>
        /// Gets path of ".lp" file.
        /// </summary>
        public string Path => this.path;

        /// <summary>
        /// Gets or sets the selected Software Set for uploading.
        /// </summary>
        public SoftwareSetInfo SelectedSoftwareSet { get => this.selectedSoftwareSet; set => this.selectedSoftwareSet = value; }
    }
}
