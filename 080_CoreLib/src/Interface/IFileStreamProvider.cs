namespace Core.Lib.Interface {
    using System;
    using System.Linq;
    using System.IO;

    /// <summary>
    /// A structure for saving and loading streams from files.
    /// </summary>
    public interface IFileStreamProvider : IDisposable {
        /// <summary>
        /// Loads a file into a memory stream.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <returns>A stream containing the file contents.</returns>
        Stream Load(string path);

        /// <summary>
        /// Saves a stream into a file.
        /// </summary>
        /// <param name="stream">The stream to save.</param>
        /// <param name="path">The path to the file.</param>
        void Save(Stream stream, string path);
    }
}
