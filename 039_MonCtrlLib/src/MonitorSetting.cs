/*
 * Holds the settings for one monitoring run: sample interval, manual or triggered start and stop
 * with signal, level and direction, a duration, the temporary-files folder and a minimum free disk
 * space. The default constructor fills in defaults and creates the temporary-files folder under
 * the application's documents folder. The copy constructor takes every value from another
 * IMonitorSetting. Free space is read through a native call on the root of the temporary path.
 * Equality and hashing compare all settings except StartTime and MeasurementDurationInSeconds.
 */
namespace MonCtrlLib {
    using System;
    using System.ComponentModel;
    using System.IO;

    using Core.Lib.Utils;

    /// <summary>
    /// The converter lets a property grid expand an instance and edit each setting as its own row.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class MonitorSetting: IMonitorSetting {
        /// <summary>
        /// Backing value for MinimumFreeDiskSpace. It stays 0 until first written, and the copy
        /// constructor writes it directly without the setter's clamp.
        /// </summary>
        private int m_iMinFreeDiskSpace;

        internal MonitorSetting() {
            this.MeasurementDurationInSeconds = 0;
            this.MinimumFreeDiskSpace = 1000;

            // The temporary folder is the application's documents folder combined with a name read
            // from the string resources.
            ApplicationFoldersProvider appDir = ApplicationFoldersProvider.Instance;
            this.PathOfTemporaryFiles = Path.Combine(appDir.ComposerDocuments, Strings.ResourceManager.GetString("TempPath"));

            // Directory.CreateDirectory also creates missing parent folders. Any failure to create
            // the folder throws out of this constructor.
            if (!Directory.Exists(this.PathOfTemporaryFiles)) {
                Directory.CreateDirectory(this.PathOfTemporaryFiles);
            }

            this.SampleInterval = 50000;

            this.UseAutoInterval = true;

            this.TriggerSignalStop = 0;
            this.TriggerSignalStart = 0;
            this.TriggerDirectionToStart = TriggerDirection.FromLowToHigh;
            this.TriggerDirectionToStop = TriggerDirection.FromLowToHigh;

            this.TriggerLevelStart = 0F;
            this.TriggerLevelStop = 0F;

            this.StartCondition = StartStopCondition.byHand;
            this.StopCondition = StartStopCondition.byHand;
        }

        /// <summary>
        ///     copy constructor
        /// </summary>
        /// <param name="copyFrom"></param>
        internal MonitorSetting(IMonitorSetting copyFrom) {
            // Unlike the default constructor, this one does not create the temporary folder. It
            // copies the path as it is.
            this.SampleInterval = copyFrom.SampleInterval;
            this.UseAutoInterval = copyFrom.UseAutoInterval;
            this.StartCondition = copyFrom.StartCondition;
            this.StopCondition = copyFrom.StopCondition;
            this.StartTime = copyFrom.StartTime;
            this.MeasurementDurationInSeconds = copyFrom.MeasurementDurationInSeconds;
            this.TriggerDirectionToStart = copyFrom.TriggerDirectionToStart;
            this.TriggerDirectionToStop = copyFrom.TriggerDirectionToStop;
            this.TriggerLevelStart = copyFrom.TriggerLevelStart;
            this.TriggerLevelStop = copyFrom.TriggerLevelStop;
            this.TriggerSignalStart = copyFrom.TriggerSignalStart;
            this.TriggerSignalStop = copyFrom.TriggerSignalStop;
            this.PathOfTemporaryFiles = copyFrom.PathOfTemporaryFiles;
            // The source's getter has already replaced a value below 10 with 1000, so the copied
            // value is at least 10.
            this.m_iMinFreeDiskSpace = copyFrom.MinimumFreeDiskSpace;
        }

        public int MeasurementDurationInSeconds { get; set; }

        /// <summary>
        ///     Gets/Sets the minimum free disk space.
        /// </summary>
        /// <value>The minimum free disk space.</value>
        public int MinimumFreeDiskSpace {
            // The getter stores as well as reads. An unset field (0) is replaced by 1000 and
            // returned. The setter never leaves a value below 10, so this branch only meets a
            // field that was never assigned.
            get {
                if (this.m_iMinFreeDiskSpace < 10)
                {
                    this.m_iMinFreeDiskSpace = 1000;
                }
                return this.m_iMinFreeDiskSpace;
            }

            set {
                // Values below 10 are raised to 10, for example 3 becomes 10 and 500 stays 500.
                this.m_iMinFreeDiskSpace = value < 10 ? 10 : value;
            }
        }

        public string PathOfTemporaryFiles { get; set; }

        public int SampleInterval { get; set; }

        public StartStopCondition StartCondition { get; set; }

        public DateTime StartTime { get; set; }

        public StartStopCondition StopCondition { get; set; }

        public TriggerDirection TriggerDirectionToStart { get; set; }

        public TriggerDirection TriggerDirectionToStop { get; set; }

        public double TriggerLevelStart { get; set; }

        public double TriggerLevelStop { get; set; }

        public int TriggerSignalStart { get; set; }

        public int TriggerSignalStop { get; set; }

        public bool UseAutoInterval { get; set; }

        /// <summary>
        /// Gets the free disk space in MB.
        /// </summary>
        /// <param name="sPath">The s path.</param>
        /// <returns></returns>
        public static long GetFreeDiskSpaceMB(string sPath) {
            uint lpSectorsPerCluster;
            uint lpBytesPerSector;
            uint lpNumberOfFreeClusters;
            uint lpTotalNumberOfClusters;

            NativeMethods.GetDiskFreeSpace(
                sPath,
                out lpSectorsPerCluster,
                out lpBytesPerSector,
                out lpNumberOfFreeClusters,
                out lpTotalNumberOfClusters);

            // The ulong cast keeps the byte product from overflowing uint before the two divisions
            // by 1024. For example, 1,000,000 clusters × 8 sectors × 512 bytes gives 4,096,000,000
            // bytes, which truncates to 3906 MB.
            return (long)((ulong)lpNumberOfFreeClusters * lpSectorsPerCluster * lpBytesPerSector) / 1024 / 1024;
        }

        /// <summary>
        /// Gets the free disk space for temporary files.
        /// </summary>
        /// <returns></returns>
        public long GetFreeDiskSpaceForTemporaryFilesMB() {
            // GetFullPath resolves a relative temporary path against the current directory before
            // the root is taken. For example, a path on drive C gives the root "C:\".
            string sRoot = Path.GetPathRoot(Path.GetFullPath(this.PathOfTemporaryFiles));
            // A root without a trailing separator, such as a UNC share root, gets one appended
            // before it is passed to GetDiskFreeSpace.
            if (!sRoot.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                sRoot += Path.DirectorySeparatorChar;
            }
            return GetFreeDiskSpaceMB(sRoot);
        }

        public override bool Equals(object value) {
            // Only MonitorSetting instances can compare equal. Other IMonitorSetting
            // implementations and null return false.
            MonitorSetting other = value as MonitorSetting;

            if (other == null) {
                return false;
            }

            if (!this.TriggerDirectionToStart.Equals(other.TriggerDirectionToStart)) {
                return false;
            }

            if (!this.TriggerDirectionToStop.Equals(other.TriggerDirectionToStop)) {
                return false;
            }

            if (!this.TriggerSignalStart.Equals(other.TriggerSignalStart)) {
                return false;
            }

            if (!this.StartCondition.Equals(other.StartCondition)) {
                return false;
            }

            if (!this.StopCondition.Equals(other.StopCondition)) {
                return false;
            }

            if (!this.TriggerLevelStart.Equals(other.TriggerLevelStart)) {
                return false;
            }

            if (!this.TriggerSignalStop.Equals(other.TriggerSignalStop)) {
                return false;
            }

            if (!this.TriggerLevelStop.Equals(other.TriggerLevelStop)) {
                return false;
            }

            if (!this.SampleInterval.Equals(other.SampleInterval)) {
                return false;
            }

            // Reading MinimumFreeDiskSpace can store 1000 into either object as a side effect of
            // the getter.
            if (!this.MinimumFreeDiskSpace.Equals(other.MinimumFreeDiskSpace)) {
                return false;
            }

            // string.Equals is ordinal and case-sensitive, so paths that differ only in letter
            // case are treated as different.
            if (!other.PathOfTemporaryFiles.Equals(this.PathOfTemporaryFiles)) {
                return false;
            }

            if (!this.UseAutoInterval.Equals(other.UseAutoInterval)) {
                return false;
            }
            return true;
        }

        public override int GetHashCode() {
            // The hash XORs the same properties that Equals compares, so objects that compare
            // equal hash the same. Every property is settable, so the hash changes whenever a
            // setting changes.
            return this.TriggerDirectionToStart.GetHashCode() ^ this.TriggerDirectionToStop.GetHashCode()
                   ^ this.TriggerLevelStart.GetHashCode() ^ this.TriggerLevelStop.GetHashCode()
                   ^ this.TriggerSignalStart.GetHashCode() ^ this.TriggerSignalStop.GetHashCode()
                   ^ this.MinimumFreeDiskSpace.GetHashCode() ^ this.PathOfTemporaryFiles.GetHashCode()
                   ^ this.SampleInterval.GetHashCode() ^ this.UseAutoInterval.GetHashCode()
                   ^ this.StartCondition.GetHashCode() ^ this.StopCondition.GetHashCode();
        }
    }
}
