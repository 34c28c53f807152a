/*
 * Pairs a file path with an AssociatedFiles value and gives the pair value equality, so instances
 * with the same value and path compare equal.
 */
namespace Core.Services
{
    public class FileToOpen
    {
        public FileToOpen()
        {
        }

        public FileToOpen(AssociatedFiles associatedFile, string filePath)
        {
            AssociatedFile = associatedFile;
            FilePath = filePath;
        }

        public AssociatedFiles AssociatedFile { get; private set; }
        public string FilePath { get; private set; }

        public override bool Equals(object y)
        {
            if (!(y is FileToOpen secondFileToOpen))
            {
                return false;
            }

            // string.Equals compares ordinally, so the comparison is case-sensitive, and two null
            // paths count as equal.
            return secondFileToOpen.AssociatedFile == AssociatedFile
                   && string.Equals(secondFileToOpen.FilePath, FilePath);
        }

        /// <summary>
        /// Hashes only the path, so instances that Equals treats as equal share a hash, and a null
        /// path hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return FilePath != null
                ? FilePath.GetHashCode()
                : 0;
        }
    }
}
