using Core.Lib.UnicosLoader.Models;



namespace FirmwareManager.Common.Models

{

    /// <summary>

    /// Firmware model.

    /// </summary>

    public class FirmwareInfoAndPath

    {

        /// <summary>
        /// One shared instance, so every caller of Empty gets the same object and reference
        /// comparison with Empty is possible.
        /// </summary>
        private static readonly FirmwareInfoAndPath EmptyInstance = new FirmwareInfoAndPath(LpPackageInfo.Empty, string.Empty);



        /// <summary>
        /// Stored exactly as given; the constructor accepts null without checking.
        /// </summary>
        private readonly LpPackageInfo packageInfo;

        /// <summary>
        /// Not validated, so a null, empty or nonexistent path is kept as is.
        /// </summary>
        private readonly string path;



        /// <summary>

        /// Initializes a new instance of the <see cref="FirmwareInfoAndPath"/> class.

        /// </summary>

        /// <param name="package">Package information.</param>

        /// <param name="path">Firmware image path.</param>

        public FirmwareInfoAndPath(LpPackageInfo package, string path)

        {

            this.packageInfo = package;

            this.path = path;

        }



        /// <summary>

        /// Gets empty instance.

        /// </summary>

        public static FirmwareInfoAndPath Empty => EmptyInstance;



        /// <summary>

        /// Gets pacage info.

        /// </summary>

        public LpPackageInfo PackageInfo => this.packageInfo;



        /// <summary>

        /// Gets firmware image path.

        /// </summary>

        public string Path => this.path;

    }

}
