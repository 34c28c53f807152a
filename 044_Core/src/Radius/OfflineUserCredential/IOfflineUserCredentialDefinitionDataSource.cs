/*
 * Supplies raw credential definition data as a stream, with a check for whether any is defined.
 */
using System.IO;

namespace Core.Radius.OfflineUserCredential
{
    public interface IOfflineUserCredentialDefinitionDataSource
    {
        bool IsDefined();

        Stream GetStream();
    }
}
