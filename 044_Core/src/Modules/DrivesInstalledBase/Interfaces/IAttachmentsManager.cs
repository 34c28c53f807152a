/*
 * Loads one attachment from its path and an offline report path, and saves attachments singly or
 * as a list.
 */
using DRAVEVIO.Drives.DriveBase;
using System;
using System.Collections.Generic;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IAttachmentsManager : IDisposable
  {
    Attachment Load(string attachmentPath, string offlineReportFilePath);

    void SaveManyFiles(List<Attachment> attachments);

    void SaveSingleFile(Attachment attachment);
  }
}
