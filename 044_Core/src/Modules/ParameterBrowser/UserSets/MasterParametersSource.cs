namespace Core.Modules.ParameterBrowser.UserSets
{
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Abstractions;
    using Core.Backup;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using UffTool;
    using UffTool.UffSections;

    /// <summary>
    /// Base class for master parameter source.
    /// </summary>
    internal abstract class MasterParametersSource : IMasterParametersSource
    {
        private int maxUserSetsCount;
        private readonly string identifier;
        private readonly bool isConnected = true;

        private readonly IUserSetsConfigurationReader configurationReader;
        private readonly ICustomLogger logger;

        /// <inheritdoc/>
        public abstract DriveProperties DriveProperties { get; }

        /// <inheritdoc/>
        public abstract string Name { get; }

        /// <inheritdoc/>
        public abstract IDriveParameterSource ParameterSource { get; }

        /// <inheritdoc/>
        public abstract byte[] ReadUserSet(string userSetFileName);

        /// <inheritdoc/>
        public abstract bool WriteUserSet(string userSetFileName, byte[] content);

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterParametersSource"/> class.
        /// </summary>
        /// <param name="logger">Logger class.</param>
        /// <param name="configurationReader">Instance of main user sets configuation reader.</param>
        /// <param name="identifier">Drive instance identifier (address on dialogue protocol).</param>
        protected MasterParametersSource(ICustomLogger logger, IUserSetsConfigurationReader configurationReader, string identifier)
        {
            this.logger = logger;
            this.configurationReader = configurationReader;
            this.identifier = identifier;
        }

        /// <inheritdoc/>
        public string Identifier => this.identifier;

        /// <inheritdoc/>
        public virtual bool IsConnected => this.isConnected;

        /// <inheritdoc/>
        public int MaxUserSetsCount
        {
            get
            {
                // Zero doubles as "not yet computed", so a drive that truly has no readable sets
                // is probed again on every call.
                if (this.maxUserSetsCount != 0)
                {
                    return this.maxUserSetsCount;
                }

                if (this.DriveProperties != null && this.configurationReader != null)
                {
                    // The configured count is only an upper bound; the loop below trims it to the
                    // sets that can actually be read.
                    var result = this.configurationReader.GetDefinedUserSetsCount(this.DriveProperties);

                    // count consecutive user set files that can be read
                    var count = 0;
                    for (var j = 0; j < result; j++)
                    {
                        string file = this.configurationReader.GetExternalUserSetFileName(j);
                        // Stops at the first set that returns null, so with five defined sets and
                        // index 2 unreadable the count is 2 even if 3 and 4 are readable; an empty
                        // array still counts.
                        if (this.ReadUserSet(file) == null)
                        {
                            break;
                        }

                        count++;
                    }

                    // Cached only here; when the drive properties or reader are missing, 0 is
                    // returned and nothing is stored.
                    this.maxUserSetsCount = count;
                    return this.maxUserSetsCount;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets a current instance of the user sets configuration reader.
        /// </summary>
        protected IUserSetsConfigurationReader ConfigurationReader => this.configurationReader;

        /// <summary>
        /// Gets current instance of the logger.
        /// </summary>
        protected ICustomLogger Logger => this.logger;

        /// <inheritdoc/>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <inheritdoc/>
        public virtual List<BackupFileItem> GetAllBackupFiles()
        {
            // Returns null, not an empty list; derived classes override this to supply real files.
            return null;
        }

        /// <inheritdoc/>
        public bool IsUserSetEmpty(string userSetFileName)
        {
            this.Logger.Info("Invalid operation IsUserSetEmpty userSetFile:" + userSetFileName);
            if (string.IsNullOrEmpty(userSetFileName))
            {
                return true;
            }

            // An empty name, missing content or zero-length content all come back as Stream.Null
            // and count as empty.
            var stream = this.ReadFile(userSetFileName);
            if (stream == Stream.Null)
            {
                return true;
            }

            return this.IsUserSetEmpty(stream);
        }

        /// <summary>
        /// Empties specified user set and reset parameters.
        /// </summary>
        /// <param name="index">Index of user set.</param>
        /// <returns>True means reset was completed.</returns>
        public bool ResetUserSet(int index)
        {
            this.Logger.Info(string.Format("{0} ({1})", nameof(this.ResetUserSet), index));
            try
            {
                // One serialized empty container is written to both the external and the internal
                // file name of the same index.
                var userSetContent = PrepareEmptyUffContainer();
                var result = this.WriteUserSet(this.ConfigurationReader.GetExternalUserSetFileName(index), userSetContent);
                // The internal file is written only if the external write succeeded; a failure
                // there leaves the external file already emptied.
                result = result && this.WriteUserSet(this.ConfigurationReader.GetUserSetFileName(index), userSetContent);
                return result;
            }
            catch (System.Exception e)
            {
                this.Logger.Error(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Prepares content of the empty user set file.
        /// </summary>
        /// <returns>
        /// Serialized UFF container.
        /// </returns>
        protected static byte[] PrepareEmptyUffContainer()
        {
            UffContainer container = new UffContainer();
            MemoryStream stream = new MemoryStream();
            container.Serialize(stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Releases the unmanaged resources used by an instance of the <see cref="MasterParametersSource"/>
        /// class and optionally disposes of the managed resources.
        /// </summary>
        /// <param name="disposing">If true [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Checks whether provided stream contains user set with some parameters.
        /// </summary>
        /// <param name="input">Input stream with user set.</param>
        /// <returns>
        /// Returns true if user set contains no sections.
        /// </returns>
        protected bool IsUserSetEmpty(Stream input)
        {
            // Both a null reference and the Stream.Null sentinel returned by ReadFile are taken to
            // mean empty.
            if (null == input || Stream.Null == input)
            {
                return true;
            }

            try
            {
                UffContainer container = new UffContainer();
                // The stream is disposed here, so a caller must not use it again after this call.
                using (input)
                {
                    container.DeSerialize(input, false);
                }

                // A set counts as empty only when it has no sections at all; the contents of any
                // section are not checked.
                return container.SectionList.Count == 0;
            }
            catch (System.Exception e)
            {
                // Content that cannot be parsed is logged and reported as empty, so a damaged set
                // looks the same as an unused one.
                this.Logger.Error(e.ToString());
                return true;
            }
        }

        /// <summary>
        /// Reads content of the user set file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns>Returns stream of the user set file.</returns>
        protected Stream ReadFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return Stream.Null;
            }

            byte[] fileContent = this.ReadUserSet(fileName);
            if (fileContent == null || fileContent.Length == 0)
            {
                return Stream.Null;
            }

            // Wraps the bytes already read in memory; the caller owns and disposes the returned
            // stream.
            return new MemoryStream(fileContent);
        }
    }
}
