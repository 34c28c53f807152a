using System.IO;

namespace Core.Utils
{
    /// <summary>
    /// Pairs an archive entry name with its contents.
    /// </summary>
    public class ZipStream
    {
        public string FileName { get; set; }
        public Stream Stream { get; set; }
    }
}
