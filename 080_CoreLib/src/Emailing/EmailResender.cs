using Core.Lib.Extensions;
using System;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;

namespace Core.Lib.Emailing;

/// <summary>
/// Resends emails that were stored as ZIP files containing an XML representation
/// and email attachments.
/// </summary>
/// <seealso cref="Core.Lib.Interface.IEmailResender" />
internal class EmailResender : Interface.IEmailResender
{
  private readonly Interface.ICustomLogger _customLogger;
  private readonly Interface.IEmailSender _emailSender;
  private readonly Interface.IEmailZipDeserializer _emailZipDeserializer;
  private readonly IFileSystem _fileSystem;

  /// <summary>
  /// Initializes a new instance of the <see cref="EmailResender"/> class.
  /// </summary>
  /// <param name="emailSender">The email sender instance used to dispatch resent email messages.</param>
  /// <param name="emailZipDeserializer">The ZIP deserializer responsible for converting the ZIP archive into an <see cref="Core.Lib.Emailing.EmailDefinition"/> object.</param>
  /// <param name="fileSystem">The file system abstraction for file and folder operations.</param>
  /// <param name="customLogger">The logger instance for capturing informational and error messages during resend operations.</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public EmailResender(Interface.ICustomLogger customLogger,
      Interface.IEmailSender emailSender,
      Interface.IEmailZipDeserializer emailZipDeserializer,
      IFileSystem fileSystem)
  {
    _customLogger = customLogger;
    _emailSender = emailSender;
    _emailZipDeserializer = emailZipDeserializer;
    _fileSystem = fileSystem;
  }

  /// <summary>
  /// Resends the specified email ZIP file.
  /// </summary>
  /// <param name="emailZipFilePath">The full path to the email ZIP archive to resend.</param>
  /// <returns>True if the email was resent successfully; otherwise, false.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool Resend(string emailZipFilePath)
  {
    if (string.IsNullOrWhiteSpace(emailZipFilePath))
    {
      return false;
    }

    // A GUID without dashes gives a unique 32-character folder next to the archive, so concurrent
    // resends of archives in the same folder do not share extraction space.
    var extractionDirectory = _fileSystem.Path.Combine(
        _fileSystem.Path.GetDirectoryName(emailZipFilePath),
        Guid.NewGuid().ToString().Replace("-", ""));

    var emailDefinition = _emailZipDeserializer.Deserialize(
      emailZipFilePath,
      extractionDirectory);

    // Deserialization may have created or partly filled the folder before failing, so it is
    // removed here too.
    if (emailDefinition is null)
    {
      DeleteDirectory(extractionDirectory);
      return false;
    }

    var result = false;

    try
    {
      // Exceptions from sending are logged and count as failure, so the archive is kept for a
      // later retry.
      result = _emailSender.Send(emailDefinition);
    }
    catch(Exception ex)
    {
      _customLogger.Error(ex.Message);
    }
    finally
    {
      // The extracted files are removed whether sending succeeded, failed or threw, so temporary
      // folders do not pile up.
      DeleteDirectory(extractionDirectory);
    }

    // The archive is deleted only after a successful send; on failure it stays so it can be
    // resent.
    if (result)
    {
      DeleteFile(emailZipFilePath);
    }

    return result;
  }

  /// <summary>
  /// Deletes the specified directory and all its contents.
  /// </summary>
  /// <param name="path">The directory path to delete.</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  void DeleteDirectory(string path)
  {
    // A missing folder is not an error, since extraction may never have created it.
    if (string.IsNullOrEmpty(path) || !_fileSystem.Directory.Exists(path))
    {
      return;
    }

    try
    {
      // Recursive delete removes the attachments subfolder along with the definition file.
      _fileSystem.Directory.Delete(path, true);
    }
    catch(Exception ex)
    {
      // Cleanup failures are logged rather than thrown, so they cannot change the send result.
      _customLogger.Error($"{nameof(DeleteDirectory)}: {ex.Message}");
    }
  }

  /// <summary>
  /// Deletes the specified file.
  /// </summary>
  /// <param name="path">The full path to the file that should be deleted.</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  void DeleteFile(string path)
  {
    // A file already gone counts as done; delete errors are only logged, so a sent email still
    // returns true.
    if (!_fileSystem.File.Exists(path))
    {
      return;
    }

    try
    {
      _fileSystem.File.Delete(path);
    }
    catch (Exception ex)
    {
      _customLogger.Error($"{nameof(DeleteFile)}: {ex.Message}");
    }
  }
}
