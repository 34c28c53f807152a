/*
 * Extracts a zip archive into a directory, but refuses the whole archive if any entry fails the
 * injected zip-slip check. Bad input and extraction errors are reported as false, and errors are
 * logged. The output directory is created when it is missing.
 */
using System;
using System.IO.Abstractions;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;

namespace Core.Lib.Files
{
    class ZipReader : IZipReader
    {
        private readonly ICustomLogger logger;
        private readonly IFileSystem fileSystem;
        private readonly IZipSlipChecker zipSlipChecker;

        public ZipReader(ICustomLogger logger, IFileSystem fileSystem, IZipSlipChecker zipSlipChecker)
        {
            this.logger = logger;
            this.fileSystem = fileSystem;
            this.zipSlipChecker = zipSlipChecker;
        }

        public bool Extract(string zipPath, string outputDirectory)
        {
            bool result;
            if (string.IsNullOrEmpty(zipPath))
                return false;

            if (!fileSystem.File.Exists(zipPath))
                return false;

            if (string.IsNullOrEmpty(outputDirectory))
                return false;

            if (!fileSystem.Directory.Exists(outputDirectory))
                fileSystem.Directory.CreateDirectory(outputDirectory);

            // Errors from opening the archive happen outside the try below, so they reach the
            // caller.
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zipPath))
            {
                // Every entry is checked before anything is written, so one flagged entry means
                // nothing is extracted.
                foreach (var e in zip.Entries)
                {
                    if (zipSlipChecker.IsZipSlip(e, outputDirectory) != false)
                    {
                        logger.Error(@"Zip slip detected! Extraction from zip file '" + zipPath);
                        return false;
                    }
                }

                try
                {
                    zip.ExtractAll(outputDirectory);
                    result = true;
                }
                catch (Exception e)
                {
                    logger.Error(@"Exception during extraction: " + e);
                    return false;
                }
            }

            return result;
        }
    }

}
