/*
 * Packs an email definition and its attachment files into a zip archive inside a given folder.
 * Serialize checks its inputs, creates the folder if it is missing, and saves the definition as an
 * XML file under a GUID-prefixed name. It then calls AddAttachmentsAndZipFolder, which maps each
 * source file to a folder inside the archive and passes that map to the zip writer. Serialize
 * deletes the XML file after the zip step whether zipping worked or not, and a failed delete is
 * only logged.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using Core.Lib;
using Core.Lib.Files;
using Core.Lib.Interface;
using Core.Lib.Xml;

namespace Core.Lib.Emailing
{
    internal class EmailZipSerializer : IEmailZipSerializer
    {
        private readonly IXmlDataProvider _xmlDataProvider;
        private readonly IFileSystem _fileSystem;
        private readonly ICustomLogger _customLogger;
        private readonly IFileNameGenerator _fileNameGenerator;
        private readonly IZipWriter _zipWriter;

        public EmailZipSerializer(IXmlDataProvider xmlDataProvider, IFileSystem fileSystem, ICustomLogger customLogger, IFileNameGenerator fileNameGenerator, IZipWriter zipWriter)
        {
            this._xmlDataProvider = xmlDataProvider;
            this._fileSystem = fileSystem;
            this._customLogger = customLogger;
            this._fileNameGenerator = fileNameGenerator;
            this._zipWriter = zipWriter;
        }

        /// <summary>
        /// Returns false without throwing for a null email, an empty folder, a folder that cannot
        /// be created or a failed save; a null or empty zipFileName falls back to the default name.
        /// </summary>
        public bool Serialize(EmailDefinition email, string outputDirectory, string zipFileName = null)
        {
            bool returnVal = false;

            if (email == null)
            {
                return false;
            }

            // An output folder is required
            if (string.IsNullOrEmpty(outputDirectory))
            {
                return false;
            }

            // Create folder if it does not exists
            if (!this._fileSystem.Directory.Exists(outputDirectory))
            {
                try
                {
                    this._fileSystem.Directory.CreateDirectory(outputDirectory);
                }
                catch (Exception ex)
                {
                    this._customLogger.Error("Could not create the output folder. " + ex.Message);
                    return false;
                }
            }

            // A fresh GUID prefix gives each call its own definition file name, even when several
            // calls share the same folder.
            string filePath = this._fileSystem.Path.Combine(outputDirectory, Guid.NewGuid().ToString() + Constant.EmailDefinitionFileName);

            try
            {
                // Store Email definition as file in the path
                returnVal = this._xmlDataProvider.Save(filePath, email);
            }
            catch (Exception ex)
            {
                this._customLogger.Error("Could not create the email definition file. " + ex.Message);
            }

            if (!returnVal)
            {
                return false;
            }

            if (string.IsNullOrEmpty(zipFileName))
            {
                zipFileName = Constant.EmailDefaultFileName;
            }

            returnVal = AddAttachmentsAndZipFolder(email, outputDirectory, zipFileName, filePath);

            // Delete the temporary email definition xml file
            try
            {
                this._fileSystem.File.Delete(filePath);
            }
            catch (Exception ex)
            {
                this._customLogger.Error("Could not delete email definition temp file. " + ex.Message);
            }

            return returnVal;
        }

        private bool AddAttachmentsAndZipFolder(EmailDefinition email, string outputDirectory, string zipFileName, string emailDefinitionFilePath)
        {
            string zipFilePath = _fileNameGenerator.GetNextAvailableFileName(outputDirectory, zipFileName, Constant.ZipFileExtension, 1u);

            // The email definition goes to the zip root, the attachments to a folder named after it
            var dictionaryOfFilesToZip = new Dictionary<string, string>();
            // The attachments folder inside the archive takes the definition file's GUID-based
            // name, without its extension.
            string attachmentsFolderName = this._fileSystem.Path.GetFileNameWithoutExtension(emailDefinitionFilePath);
            dictionaryOfFilesToZip.Add(emailDefinitionFilePath, "");

            foreach (var attachmentFilename in email.Attachments)
            {
                // Dictionary.Add throws ArgumentException on a repeated attachment path, and that
                // exception leaves Serialize before its cleanup step runs.
                dictionaryOfFilesToZip.Add(attachmentFilename, attachmentsFolderName);
            }

            // Keys are source file paths and values are folders inside the archive, where an empty
            // string means the archive root.
            return this._zipWriter.CreateZipFile(zipFilePath, dictionaryOfFilesToZip);
        }
    }
}
