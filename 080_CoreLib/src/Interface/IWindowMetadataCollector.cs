/*
 * Turns a module name plus either a generic identifier or a drive, channel and node, together with
 * a type, into identifier strings or Guids. Exists, GetWindow and GetWindowId then look windows up
 * by identifier.
 */
using System;
using Core.Lib.Utils;

namespace Core.Lib.Interface
{
    public interface IWindowMetadataCollector
    {
        Guid CreateOrGetDriveWindowGuid(string moduleName, string drive, int channel, int driveNode, string type);
        Guid CreateOrGetGenericWindowGuid(string moduleName, string identifier, string type);
        bool Exists(string identifier);
        string GenerateDriveWindowId(string moduleName, string drive, int channel, int driveNode, string type);
        string GenerateGenericWindowId(string moduleName, string identifier, string type);
        WindowMetadata GetWindow(string identifier);
        Guid GetWindowId(string identifier);
    }
}
