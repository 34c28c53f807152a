/*
 * Decides whether a file is a Drive Composer parameter export. RecognizeFileFormat in the base
 * class checks the extension first and calls RecognizeByFileContents only when it matches.
 * RecognizeByFileContents opens the file as a zip archive, parses one XML entry, walks to a header
 * element and passes it to IsRecognized. Any failure along the way, from a bad archive to a
 * missing element, is caught and reported as false. The constructor registers this format with
 * Lower ordering priority.
 */
using System;
using DRAVEVIO.DriveStartup.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.Resources;
using Ionic.Zip;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// Strategy for checking Drive Composer format for exported parameters file which parameters values to be read
    /// </summary>
    public class DriveComposerExportFileRecognizeStrategy : ExportFileRecognizeStrategy
    {
        #region Constructor
        /// <summary>
        /// Strategy for checking Drive Composer format for exported parameters file which parameters values to be read
        /// </summary>
        /// <param name="driveComposerParametersSource">Drive composer parameter source large</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveComposerExportFileRecognizeStrategy(DriveComposerParametersSource driveComposerParametersSource)
            : base(ExportFileFormatRecognizeStrategyPriorityEnum.Lower, ParametersExportFileFormatEnum.DriveComposer, driveComposerParametersSource)
        {
        }
        #endregion
        #region Private methods        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool RecognizeByFileContents(string filePath)
        {
            try
            {
                XDocument xDoc;
                // The archive and entry stream are disposed as soon as the XML entry has been
                // loaded into memory, so the rest of the method works only on the parsed document.
                using (ZipFile zipFile = new ZipFile(filePath))
                {
                    // If the archive lacks this entry or is not a valid zip, the exception lands
                    // in the catch below, which returns false.
                    using (var stream = zipFile[Resources.Resources.DriveComposerParamValuesPath].OpenReader())
                    {
                        xDoc = XDocument.Load(stream);
                    }
                }

                var rootElement = xDoc.Root;
                var result = rootElement.Element(Resources.Resources.DriveComposerFileContentsTagName) != null;
                // When the contents element is absent, Element returns null and this line throws,
                // so the method returns false from the catch instead of using result.
                var fileHeaderElements = rootElement.Element(Resources.Resources.DriveComposerFileContentsTagName).Descendants(Resources.Resources.DriveComposerFileContentsTagName);
                // FirstOrDefault gives null when there is no nested contents element; IsRecognized
                // then fails on its first lookup and returns false.
                return result && fileHeaderElements != null && IsRecognized(fileHeaderElements.FirstOrDefault());

            }
            catch (Exception )
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool RecognizeByFileExtension(string fileExtension)
        {
            // The check ignores case and surrounding whitespace: "  .AbC " becomes ".abc" before
            // it is compared with the resource value.
            if (string.IsNullOrWhiteSpace(fileExtension) || !string.Equals(fileExtension.Trim().ToLowerInvariant(), Resources.Resources.DriveComposerFileExtension))
            {
                return false;
            }
            return true;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRecognized(XElement driveComposerFileHeaderElement)
        {
            try
            {
                // The product element is optional: when it is missing, productVersion is an empty
                // string rather than a failure.
                var productName = driveComposerFileHeaderElement.Element(Resources.Resources.DriveComposerProductElementName);

                var productVersion = productName != null
                    ? string.Format(Resources.Resources.DriveComposerProductVersion, productName.Value)
                    : "";
                // Reading .Value on the three version elements throws if any one is missing, which
                // the catch turns into false.
                string.Format(Resources.Resources.DriveComposerMetaInformation, driveComposerFileHeaderElement.Element(Resources.Resources.DriveComposerAdcircVersion).Value, driveComposerFileHeaderElement.Element(Resources.Resources.DriveComposerAssemblyVersion).Value, driveComposerFileHeaderElement.Element(Resources.Resources.DriveComposerStoreVersion).Value, productVersion);

                driveComposerFileHeaderElement.Element(Resources.Resources.DriveComposerDownloadName);
                // The drive element is required in the same way, so a file without it is rejected.
                driveComposerFileHeaderElement.Element(Resources.Resources.DriveComposerDriveElementName).Value.Trim();
                driveComposerFileHeaderElement.Descendants(Resources.Resources.DriveComposerModuleElementName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
