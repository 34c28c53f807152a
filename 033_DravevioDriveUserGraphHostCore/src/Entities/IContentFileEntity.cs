/*
 * Contract for a package content file: its location, an existence check and lazily loaded content.
 */
namespace Dravevio.DriveUser.GraphHost.Core.Entities
{
    public interface IContentFileEntity
    {
        string FullPath { get; }

        string Name { get; set; }

        string Path { get; set; }

        bool FileExists();

        object GetContent();
    }
}
