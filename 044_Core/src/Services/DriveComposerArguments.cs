/*
 * Holds the startup command line: the constructor copies the given arguments into Args and builds
 * a startup-attributes object from the injected file system. DisableAutomationBuilderStartupUpArgs
 * can later swap in a fresh attributes object. FilesToOpen stays null until a caller assigns it.
 */
using System.IO.Abstractions;
using Core.Lib.Interface;
using Core.Utils;

namespace Core.Services
{
    public class DriveComposerArguments
    {
        #region Private Fields

        /// <summary>
        /// Kept so that DisableAutomationBuilderStartupUpArgs can build its new attributes object
        /// with the same file system.
        /// </summary>
        private readonly IFileSystem _fileSystem;

        #endregion Private Fields

        #region Constructors

        public DriveComposerArguments(string[] args, IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;

            ABStartUpArgs = new ABStartUpAttributes(_fileSystem);

            // Copying into a new array means later writes to the caller's array do not change
            // Args.
            Args = new string[args.Length];
            args.CopyTo(Args, 0);
        }

        /// <summary>No command line: no arguments (both shells start this way without arguments).</summary>
        public DriveComposerArguments(IFileSystem fileSystem) : this(new string[0], fileSystem)
        {
        }

        #endregion Constructors

        #region Public Properties

        public IABStartUpAttributes ABStartUpArgs
        {
            get;

            private set;
        }

        public string[] Args { get; set; }

        public FileToOpen[] FilesToOpen { get; set; }

        #endregion Public Properties

        #region Public Methods

        public void DisableAutomationBuilderStartupUpArgs()
        {
            // Builds the attributes exactly as the constructor does, so the previous instance is
            // dropped.
            ABStartUpArgs = new ABStartUpAttributes(_fileSystem);
        }

        #endregion Public Methods

    }
}
