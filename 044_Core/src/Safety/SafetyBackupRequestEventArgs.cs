/*
 * Request and reply in one object: the publisher fills Drive and FilePath, and a subscriber sets
 * Result.
 */
using Core.Lib.Interface;

namespace Core.Safety
{
    public class SafetyBackupRequestEventArgs
    {
        public IUiDrive Drive { get; set; }
        public string FilePath { get; set; }
        public bool Result { get; set; }
    }
}
