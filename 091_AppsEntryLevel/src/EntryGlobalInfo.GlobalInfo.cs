namespace Apps.EntryLevel
{
    using System;
    using System.Reflection;

    using Core.Lib.Interface;

    /// <summary>
    /// Defines the <see cref="EntryGlobalInfo" />
    /// </summary>
    internal partial class EntryGlobalInfo : IGlobalInfo
    {
        /// <summary>
        /// The App Version
        /// </summary>
        private readonly Version appVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryGlobalInfo"/> class.
        /// </summary>
        public EntryGlobalInfo() : base(Assembly.GetExecutingAssembly(), ProgramType.DriveComposerEntry)
        {
            // The version comes from the executing assembly, so it reflects this entry-level
            // assembly's AssemblyVersion rather than that of a calling assembly.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // Read once at construction; AppVersion then returns the same instance for the
            // object's lifetime.
            appVersion = version;
        }

        /// <summary>
        /// Gets the AppVersion
        /// </summary>
        public Version AppVersion => appVersion;

        /// <summary>
        /// Gets a value indicating whether IsRegistered
        /// </summary>
        public bool IsRegistered => true;

        /// <summary>
        /// Gets the Program
        /// </summary>
        public ProgramType Program => ProgramType.DriveComposerEntry;
    }
}
