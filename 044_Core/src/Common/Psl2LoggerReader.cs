/*
 * Specialises DriveFilesReader by supplying only its two folder names: the starting directory on
 * the drive and the output folder. The constructor hands every dependency to the base unchanged,
 * so all reading behaviour comes from there.
 */
using Core.Interfaces;
using Core.Lib.Files;
using Core.Lib.Interface;
using IServer = Core.Lib.Interface.IServer;
using System.IO.Abstractions;

namespace Core.Common
{
    internal class Psl2LoggerReader : DriveFilesReader, IPsl2LoggerReader
    {
        public Psl2LoggerReader(IServer server, IDriveFileSystem driveFileSystem, IFileSystem fileSystem,
            IFileNameGenerator fileNameGenerator)
            : base(server, driveFileSystem, fileSystem, fileNameGenerator)
        {
        }

        protected override string DriveInitialDirectory => @"BuildInPSL2_Logger";
        protected override string OutputFolderName => @"Psl2Logger";
    }
}
