/*
 * Immutable pairing of a loader package description with the file path it came from. The shared
 * Empty instance holds an empty package and an empty path, and callers detect it by reference
 * comparison.
 */
using Core.Lib.UnicosLoader.Models;

namespace FirmwareManager.Common.Models
{
    public class FirmwareInfoAndPath

    {
        private static readonly FirmwareInfoAndPath empty = new FirmwareInfoAndPath(LpPackageInfo.Empty, string.Empty);

        public FirmwareInfoAndPath(LpPackageInfo package, string path)
        {
            PackageInfo = package;
            Path = path;
        }

        public static FirmwareInfoAndPath Empty => empty;
        public LpPackageInfo PackageInfo { get; }
        public string Path { get; }
    }
}
