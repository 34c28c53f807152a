/*
 * Loads a drive parameter source in one of four ways: by channel and node, optionally through a
 * given server, from a file, or by drive name.
 */
using System.IO;

namespace Core.Lib.Interface
{
    public interface IRepository
    {
        IDriveParameterSource Load(int channel, int node);
        IDriveParameterSource Load(int channel, int node, IServer server);
        IDriveParameterSource Load(FileInfo file);
        IDriveParameterSource Load(string driveName);
    }
}
