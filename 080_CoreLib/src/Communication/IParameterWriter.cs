/*
 * Declares four bool-returning operations. Two take a sequence of DriveParameter objects and two
 * take a Stream, each in a plain and a ToDrive variant.
 */
using System.Collections.Generic;
using System.IO;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Lib.Communication
{
    public interface IParameterWriter
    {
        bool WriteBackupData(IEnumerable<DriveParameter> driveParameterSource);

        bool BackupDataFromStream(Stream stream);

        bool WriteBackupDataToDrive(IEnumerable<DriveParameter> driveParameterSource);

        bool BackupDataFromStreamToDrive(Stream stream);
    }
}
