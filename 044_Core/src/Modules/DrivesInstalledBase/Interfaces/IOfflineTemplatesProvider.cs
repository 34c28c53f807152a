using System;
using System.IO;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  /// <summary>
  ///   Takes care of loading and saving of wizard templates used by offline service event reports
  /// </summary>
  public interface IOfflineTemplatesProvider : IDisposable
  {
    /// <summary>
    /// Check this before loading an existing template.
    /// </summary>
    bool ChecksExistTemplate();

    /// <summary>
    /// Quiet mode suppresses messages to the user.
    /// </summary>
    Stream LoadExistingTemplate(bool quietMode);
    void SaveTemplate(Stream data);
  }
}
