using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Core.Lib.Emailing
{
  /// <summary>
  /// Deserializes email data from a ZIP file containing an XML representation
  /// and email attachments.
  /// </summary>
  /// <seealso cref="Core.Lib.Interface.IEmailZipDeserializer" />
  internal class EmailZipDeserializer : Interface.IEmailZipDeserializer
  {
    private readonly Interface.ICustomLogger _customLogger;
    private readonly IFileSystem _fileSystem;
    private readonly Xml.IXmlDataProvider _xmlDataProvider;
    private readonly Files.IZipReader _zipReader;

    /// <summary>
    /// Initializes a new instance of the <see cref="EmailZipDeserializer"/> class.
    /// </summary>
    /// <param name="xmlDataProvider">The object that can load and save data accordingly to/from XML files.</param>
    /// <param name="fileSystem">The file system abstraction for file and folder operations.</param>
    /// <param name="customLogger">The logger instance for capturing informational and error messages during resend operations.</param>
    /// <param name="zipReader">The object that can read/extract ZIP files.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EmailZipDeserializer(Xml.IXmlDataProvider xmlDataProvider,
        IFileSystem fileSystem,
        Interface.ICustomLogger customLogger,
        Files.IZipReader zipReader)
    {
      _customLogger = customLogger;
      _fileSystem = fileSystem;
      _xmlDataProvider = xmlDataProvider;
      _zipReader = zipReader;
    }

    /// <summary>
    /// Deserializes the specified email from a ZIP files.
    /// </summary>
    /// <param name="zipFilePath">The path to the ZIP file containing the serialized email.</param>
    /// <param name="extractionDirectory">The path to the directory where the ZIP file contents should be extracted to. When empty, a sibling directory of <paramref name="zipFilePath"/> will be considered.</param>
    /// <returns>EmailDefinition from the specified ZIP file, or <c>null</c> if the specified ZIP file did not contain an email
    /// or its contents could not be extracted/deserialized.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EmailDefinition Deserialize(string zipFilePath,
        string extractionDirectory = null)
    {
      // If zip file path to deserialize is not specified - abort
      if (string.IsNullOrEmpty(zipFilePath))
      {
        return null;
      }

      // If extraction directory is not specified - consider the 'zipFilePath' directory as the target directory - applies to resending.
      if (string.IsNullOrEmpty(extractionDirectory))
      {
        // Example: for "C:\out\mail1.zip" this gives "C:\out\mail1".
        extractionDirectory = GetExtractionDirectory(zipFilePath);
      }

      // If unable to extract the zip file contents - abort
      if (!TryExtractEmailDataZipFile(zipFilePath, extractionDirectory))
      {
        return null;
      }

      return LoadEmailDefinition(extractionDirectory);
    }

    /// <summary>
    /// Attempts to extract the contents of the specified ZIP file.
    /// </summary>
    /// <param name="zipFilePath">The full path to the ZIP file.</param>
    /// <param name="extractionDirectory">The full path to the directory where this method should extract the specified ZIP contents.</param>
    /// <returns><c>True</c> when the specified ZIP file could be extracted; <c>false</c> otherwise.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool TryExtractEmailDataZipFile(string zipFilePath,
        string extractionDirectory)
    {
      // A missing archive is reported as failure before any folder is created.
      if (!_fileSystem.File.Exists(zipFilePath))
      {
        return false;
      }

      // Make sure the extraction directory exists
      if (!_fileSystem.Directory.Exists(extractionDirectory))
      {
        try
        {
          _fileSystem.Directory.CreateDirectory(extractionDirectory);
        }
        catch (Exception ex)
        {
          // A failure here returns false, so the caller receives null rather than an exception.
          _customLogger.Error($"{nameof(EmailZipDeserializer)}.{nameof(Deserialize)}: Creating extraction folder: {ex.Message}");
          return false;
        }
      }

      // The result of extraction is passed on as is; a false result makes Deserialize return null.
      return _zipReader.Extract(zipFilePath, extractionDirectory);
    }

    /// <summary>
    /// Retrieves the extraction directory for the specified ZIP file.
    /// </summary>
    /// <param name="filePath">ZIP file path, a sibling directory of which is considered as the extraction directory.</param>
    /// <returns>The extraction directory, the directory that has the same name as the specified ZIP file.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetExtractionDirectory(string filePath)
    {
      var result = string.Empty;

      // An empty path yields an empty string rather than an exception from the path helpers.
      if (string.IsNullOrEmpty(filePath))
      {
        return result;
      }

      var filePathDirectoryName = _fileSystem.Path.GetDirectoryName(filePath);

      var fileName = _fileSystem.Path.GetFileNameWithoutExtension(filePath);

      // The folder gets the archive's name without its extension, placed beside the archive.
      result = _fileSystem.Path.Combine(filePathDirectoryName, fileName);

      return result;
    }

    /// <summary>
    /// Loads the email definition from the specified directory.
    /// </summary>
    /// <param name="directoryPath">The directory containing the email data.</param>
    /// <returns>An <see cref="Core.Lib.Emailing.EmailDefinition"/> instance corresponding to the emailing data contained in the specified directory; else, <c>null</c>.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private EmailDefinition LoadEmailDefinition(string directoryPath)
    {
      // Find the email definition file
      var definitionDirectoryFiles = _fileSystem.Directory.GetFiles(directoryPath);
      var emailDefinitionXmlFilePath = definitionDirectoryFiles.Length == 1 ? definitionDirectoryFiles[0] : null;

      if (emailDefinitionXmlFilePath is null)
      {
        return null;
      }

      var emailDefinition = _xmlDataProvider.LoadFromFile<EmailDefinition>(emailDefinitionXmlFilePath);

      if (emailDefinition is null)
      {
        return null;
      }

      // Holds the definition file path so it is excluded from the attachment list.
      var containsEmailDefinitionXmlFilePath = new List<string>
              {
                  emailDefinitionXmlFilePath
              };

      // Attachments are stored in the directory named after the email definition file
      var attachmentsDirectoryPath = _fileSystem.Path.Combine(
          directoryPath,
          _fileSystem.Path.GetFileNameWithoutExtension(emailDefinitionXmlFilePath));

      try
      {
        // If the attachments folder is missing, GetFiles throws; the error is logged and the email
        // is still returned with Attachments left as loaded from XML.
        var attachments = _fileSystem.Directory.GetFiles(attachmentsDirectoryPath).Except(containsEmailDefinitionXmlFilePath);
        // Only files directly inside the folder become attachments; subfolders are ignored.
        emailDefinition.Attachments = new(attachments);
      }
      catch (Exception ex)
      {
        _customLogger.Error($"{nameof(EmailZipDeserializer)}.{nameof(Deserialize)}: {ex.Message}");
      }

      return emailDefinition;
    }
  }
}
