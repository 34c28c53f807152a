using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Security.Policy;
using System.Windows.Forms;

namespace Core.Lib.Files.Zip
{
    /// <summary>
    /// Zip compression over in-memory ZipStream entries keyed by file name.
    /// </summary>
    public interface ICompressor
    {
        /// <summary>
        /// Compress the inputFiles to the file with filePath based on their FileName
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="inputFiles"></param>
        /// <returns></returns>
        bool Compress(string filePath, List<ZipStream> inputFiles);

        /// <summary>
        /// Decompress the sourceFile to a ZipStream list based on the ZipFile contains information. Show messagebox when throw an exception.
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="showDialogs"></param>
        /// <returns></returns>
        List<ZipStream> Decompress(string sourceFile, bool showDialogs);

        /// <summary>
        /// Decompress the sourceFile to a ZipStream list based on the ZipFile contains information. Not shows messagebox when throw an exception.
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <returns></returns>
        List<ZipStream> Decompress(string sourceFile);

        /// <summary>
        /// Decompress the sourceFile to a ZipStream list based on the ZipFile contains information. Show messagebox when throw an exception.
        /// </summary>
        /// <param name="sourceStream"></param>
        /// <param name="showDialogs"></param>
        /// <returns></returns>
        List<ZipStream> Decompress(MemoryStream sourceStream, bool showDialogs);

        /// <summary>
        /// Update the file with adding the inputFiles. If the file already has the same name of the inputFiles, the inputFiles will replace it.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="inputFiles"></param>
        /// <returns></returns>
        bool Update(string filePath, List<ZipStream> inputFiles);
    }
}
