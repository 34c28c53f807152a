/*
 * Declares a source that supplies definition data as a Stream and reports whether any is defined.
 */
using System.IO;

namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public interface IOfflineUserCredentialDefinitionDataSource
    {
        Stream GetStream();
        bool IsDefined();
    }
}
