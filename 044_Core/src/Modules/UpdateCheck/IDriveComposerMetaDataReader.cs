/*
 * Declares an asynchronous reader that yields a single metadata record.
 */
using System.Threading.Tasks;

namespace Core.Modules.UpdateCheck
{
    public interface IDriveComposerMetaDataReader
    {
        Task<DriveComposerMetaRecord> ReadMetaDataRecordAsync();
    }
}
