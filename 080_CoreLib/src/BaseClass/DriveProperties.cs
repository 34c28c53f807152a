/*
 * Holds a drive's descriptive data: plain settable values, two numbers parsed from the address
 * string, and hardware values read from the device the first time they are asked for. When the
 * drive passed to the constructor also implements IDrivePropertiesLazyLoader, each hardware getter
 * asks it once, caches the answer in a nullable field and returns that cache afterwards. Otherwise
 * those values are whatever the setters stored, or defaults. One lock object serializes the cached
 * getters and setters, so concurrent first reads make one device query. Channel and DriveNode
 * recompute from Address on each read and share no state with the cache.
 */
namespace Core.Lib.BaseClass
{
    using System.Text.RegularExpressions;

    using Core.Lib.Interface;

    public class DriveProperties
    {
        private readonly IDriveFeaturesVerifier driveFeaturesVerifier;
        /// <summary>
        /// Guards the lazily cached fields below; the auto-properties are not covered by it.
        /// </summary>
        private readonly object mutex = new object();
        private readonly IDrivePropertiesLazyLoader propertiesLazyLoader;

        /// <summary>
        /// Null in these nullable fields means "not loaded yet"; a null string in controlBoardType
        /// and controlBoardVersion plays the same role.
        /// </summary>
        private uint? aPEngineVersion;
        private string controlBoardType;
        private string controlBoardVersion;
        private uint? numberOfDataloggers;
        private MemoryChipsetType? memoryChipsetType;
        private uint? numberOfTrigger;
        private uint? safetyModuleVersion;

        /// <summary>
        /// With no drive there is no loader, so hardware values come only from setters and
        /// otherwise read as 0, null or Unknown.
        /// </summary>
        public DriveProperties()
            : this(null, null)
        {
        }

        public DriveProperties(IDeviceDrive d)
            : this(d, null)
        {
        }

        public DriveProperties(IDeviceDrive d, IDriveFeaturesVerifier driveFeaturesVerifier)
        {
            // A drive that does not implement the loader interface yields null here, which turns
            // every hardware property into a plain stored value.
            this.propertiesLazyLoader = d as IDrivePropertiesLazyLoader;
            this.driveFeaturesVerifier = driveFeaturesVerifier;
        }

        /// <summary>
        /// Source text for Channel and DriveNode, parsed again on each of their reads; it is not
        /// guarded by the lock.
        /// </summary>
        public string Address
        {
            get;
            set;
        }

        public uint APEngineVersion
        {
            get
            {
                lock (this.mutex)
                {
                    if (!this.aPEngineVersion.HasValue)
                    {
                        if (this.propertiesLazyLoader != null)
                        {
                            this.aPEngineVersion = this.propertiesLazyLoader.APEngineVersion;
                        }
                    }

                    // Without a loader and without a prior set, GetValueOrDefault yields 0.
                    return this.aPEngineVersion.GetValueOrDefault();
                }
            }

            set
            {
                lock (this.mutex)
                {
                    // With a loader attached the assignment is dropped silently, so the device
                    // value cannot be overridden; NumberOfDataloggers, NumberOfTrigger and
                    // SafetyModuleVersion follow the same rule.
                    if (this.propertiesLazyLoader == null)
                    {
                        this.aPEngineVersion = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of the device's COM port or USB port
        /// </summary>
        public int? Channel
        {
            get
            {
                // A null or empty address gives null without running the pattern.
                if (string.IsNullOrEmpty(this.Address))
                {
                    return null;
                }

                // Matches one or more digits followed by "_digit_digit" and then "#" or the end of the
                // string; for "12_7_3#s21" the match is "12_7_3#", giving channel 12. All digits of
                // the port number are captured.
                var regex = new Regex(@"(?<PortAddress>\d+)_\d_\d(#|$)", RegexOptions.Compiled | RegexOptions.ExplicitCapture);
                var match = regex.Match(this.Address);
                if (!match.Success)
                {
                    return null;
                }

                var result = match.Groups["PortAddress"]?.Value;
                if (string.IsNullOrEmpty(result))
                {
                    return null;
                }

                // Fails only for a number too large for int, and keeps the null result on any
                // unexpected text.
                if (!int.TryParse(result, out var channelAsInt))
                {
                    return null;
                }

                return channelAsInt;
            }
        }

        /// <summary>
        /// Gets or sets the ID of the communication interface used to communicate with a device.
        /// </summary>
        public virtual string ChannelAddress
        {
            get;
            set;
        }

        public string ControlBoardType
        {
            get
            {
                lock (this.mutex)
                {
                    if (this.controlBoardType == null)
                    {
                        if (this.propertiesLazyLoader != null)
                        {
                            // A missing device value is cached as an empty string rather than
                            // null, so the loader is queried only once; a null here would repeat
                            // the query on every read.
                            this.controlBoardType = this.propertiesLazyLoader.ControlBoardType ?? string.Empty;
                        }
                    }

                    return this.controlBoardType;
                }
            }

            set
            {
                lock (this.mutex)
                {
                    // Unlike the numeric setters this stores even when a loader is present, and
                    // assigning null makes the next read query the device again.
                    this.controlBoardType = value;
                }
            }
        }

        /// <summary>
        /// Has no setter, so without a loader this always reads as null.
        /// </summary>
        public string ControlBoardVersion
        {
            get
            {
                lock (this.mutex)
                {
                    if (this.controlBoardVersion == null)
                    {
                        if (this.propertiesLazyLoader != null)
                        {
                            this.controlBoardVersion = this.propertiesLazyLoader.ControlBoardVersion ?? string.Empty;
                        }
                    }

                    return this.controlBoardVersion;
                }
            }
        }

        /// <summary>
        /// Gets or sets the drive control profile.
        /// </summary>
        public uint DriveControlProfile
        {
            get;
            set;
        }

        public string DriveModel
        {
            get;
            set;
        }

        public int? DriveNode
        {
            get
            {
                // a sample address string looks like this: 12_7_3#s21
                if (string.IsNullOrEmpty(this.Address))
                {
                    return null;
                }

                // Requires one or more word characters, then "#s", then exactly two digits at the
                // end. For "12_7_3#s21" the prefix "12_7_3" matches because digits and underscore
                // are word characters, and the node is 21; "12_7_3#s5" and "12_7_3#s123" give
                // null. ExplicitCapture keeps the unnamed groups from capturing.
                var regex = new Regex(@"([\w])+(#s)(?<NodeAddress>\d{2})$", RegexOptions.Compiled | RegexOptions.ExplicitCapture);
                var match = regex.Match(this.Address);
                if (!match.Success)
                {
                    return null;
                }

                var result = match.Groups["NodeAddress"]?.Value;
                if (string.IsNullOrEmpty(result))
                {
                    return null;
                }

                if (!int.TryParse(result, out int nodeAddressValue))
                {
                    return null;
                }

                return nodeAddressValue;
            }
        }

        public string Kind
        {
            get;
            set;
        }

        public string LoadingPackageVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Identifier for a drive that can added manually and will not be overwritten while Discover.
        /// </summary>
        public string ManualIdentifier { get; set; }

        public MemoryChipsetType MemoryChipsetType
        {
            get
            {
                lock (this.mutex)
                {
                    // Runs only on the first read with a loader; once any value is cached,
                    // including Unknown, neither the verifier nor the device is asked again.
                    if (!this.memoryChipsetType.HasValue && this.propertiesLazyLoader != null)
                    {
                        bool isSupported = true;

                        // do a check only if we can lazy load the settings from the device
                        if (this.driveFeaturesVerifier != null)
                        {
                            // The loader is the constructor's drive object, so this cast hands the
                            // verifier that same drive.
                            isSupported = this.driveFeaturesVerifier.IsMemoryChipsetTypeSupported(this.propertiesLazyLoader as IDeviceDrive);
                        }

                        if (!isSupported)
                        {
                            // Caching Unknown for an unsupported drive keeps later reads from
                            // asking the device for a value it cannot report.
                            this.memoryChipsetType = MemoryChipsetType.Unknown;
                        }
                        else
                        {
                            this.memoryChipsetType = this.propertiesLazyLoader.GetMemoryChipsetType();
                        }
                    }

                    // Without a loader the field stays null and Unknown is returned.
                    return this.memoryChipsetType ?? MemoryChipsetType.Unknown;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        public uint NumberOfDataloggers
        {
            get
            {
                lock (this.mutex)
                {
                    if (!this.numberOfDataloggers.HasValue && this.propertiesLazyLoader != null)
                    {
                        // The device value comes from the loader's NumberOfLoggers.
                        this.numberOfDataloggers = this.propertiesLazyLoader.NumberOfLoggers;
                    }

                    return this.numberOfDataloggers.GetValueOrDefault();
                }
            }

            set
            {
                lock (this.mutex)
                {
                    if (this.propertiesLazyLoader == null)
                    {
                        this.numberOfDataloggers = value;
                    }
                }
            }
        }

        public uint NumberOfTrigger
        {
            get
            {
                lock (this.mutex)
                {
                    if (!this.numberOfTrigger.HasValue && this.propertiesLazyLoader != null)
                    {
                        // The device value comes from the loader's NumberOfTriggers; without a
                        // loader and without a set the result is 0.
                        this.numberOfTrigger = this.propertiesLazyLoader.NumberOfTriggers;
                    }

                    return this.numberOfTrigger.GetValueOrDefault();
                }
            }

            set
            {
                lock (this.mutex)
                {
                    if (this.propertiesLazyLoader == null)
                    {
                        this.numberOfTrigger = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the drive executable.
        /// </summary>
        public string OrginalFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the product family.
        /// </summary>
        public string ProductFamily
        {
            get;
            set;
        }

        public uint SafetyModuleVersion
        {
            get
            {
                lock (this.mutex)
                {
                    if (!this.safetyModuleVersion.HasValue && this.propertiesLazyLoader != null)
                    {
                        // Loaded once like the other versions; with no loader and no set the
                        // result is 0.
                        this.safetyModuleVersion = this.propertiesLazyLoader.SafetyModuleVersion;
                    }

                    return this.safetyModuleVersion.GetValueOrDefault();
                }
            }

            set
            {
                lock (this.mutex)
                {
                    if (this.propertiesLazyLoader == null)
                    {
                        this.safetyModuleVersion = value;
                    }
                }
            }
        }

        public DataSourceType SourceType { get; set; }

        /// <summary>
        /// Gets or sets the type of the special icon.
        /// </summary>
        /// <value>
        /// The type of the special icon.
        /// </value>
        public string SpecialIconType { get; set; }

        public string SystemSoftwareVersion
        {
            get;
            set;
        }
    }
}
