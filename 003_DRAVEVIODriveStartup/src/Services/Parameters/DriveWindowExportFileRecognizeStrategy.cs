/*
 * Decides whether a file is a Drive Window parameter export. After the extension matches,
 * RecognizeByFileContents loads the file as plain XML and descends through nested header elements.
 * It picks the single header whose name child equals a fixed resource value and passes that
 * header's first nested header to IsRecognized. IsRecognized requires a product name element and
 * two attributes. Any exception from malformed XML, missing elements or duplicate matches is
 * caught and yields false. The constructor registers this format with Highest ordering priority.
 */
using DRAVEVIO.DriveStartup.Services.Parameters.DriveWindow;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// Strategy for checking Drive Window format for exported parameters file which parameters values to be read
    /// </summary>
    public class DriveWindowExportFileRecognizeStrategy : ExportFileRecognizeStrategy
    {
        #region Constructor
        /// <summary>
        /// Strategy for checking Drive Window format for exported parameters file which parameters values to be read
        /// </summary>
        /// <param name="driveWindowParametersSource">Drive window parameter source large</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveWindowExportFileRecognizeStrategy(DriveWindowParametersSource driveWindowParametersSource)
            : base(ExportFileFormatRecognizeStrategyPriorityEnum.Highest, ParametersExportFileFormatEnum.DriveWindow, driveWindowParametersSource)
        {            
        }
        #endregion
        #region Private methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool RecognizeByFileContents(string filePath)
        {
            try
            {
                var result = true;
                // The file is read directly as XML, not from an archive; content that is not XML
                // makes Load throw, and the method returns false.
                XDocument doc = XDocument.Load(filePath);

                //<PROJECT INFO>
                var projectElement = doc.Root.Element(Resources.Resources.DriveWindowFileHeaderXmlElementName);
                // This is the only level that returns false explicitly; deeper missing levels are
                // rejected through the exception path.
                if (projectElement == null)
                {
                    return false;
                }

                var driveWindowFileHeaderInformationElement = projectElement.Element(Resources.Resources.DriveWindowFileHeaderXmlElementName);
                // If this element is null, result becomes false, but the next statement
                // dereferences it and throws, so the catch returns false.
                result &= driveWindowFileHeaderInformationElement != null;

                // The filter throws if a candidate lacks the name element, and SingleOrDefault
                // throws when two candidates match. With no match it yields null, so Descendants
                // throws. Each case ends as false.
                var driveWindowFileHeaderElement = driveWindowFileHeaderInformationElement.Elements(Resources.Resources.DriveWindowFileHeaderXmlElementName)
                    .Where(e => e.Element(Resources.Resources.DriveWindowFileHeaderNameAttributeName).Value == Resources.Resources.DriveWindowFileHeaderNameAttributeValue)
                    .SingleOrDefault().Descendants(Resources.Resources.DriveWindowFileHeaderXmlElementName); 
                result &= driveWindowFileHeaderElement != null;
                // FirstOrDefault passes null when there is no nested header, and IsRecognized then
                // fails on its first member access.
                result &= IsRecognized(driveWindowFileHeaderElement.FirstOrDefault());
                return result;
            }
            catch (Exception )
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool RecognizeByFileExtension(string fileExtension)
        {
            if (string.IsNullOrWhiteSpace(fileExtension) || !string.Equals(fileExtension.Trim().ToLowerInvariant(), Resources.Resources.DriveWindowFileExtension))
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRecognized(XElement driveWindowFileHeaderElement)
        {
            try
            {
                // With a null header this lookup throws, which the catch reports as false.
                driveWindowFileHeaderElement.Element(Resources.Resources.DriveWindowAdcircXmlElementName);

                // A missing product name element is the one case rejected without an exception.
                var productName = driveWindowFileHeaderElement.Element(Resources.Resources.DriveWindowProductNameXmlElementName)?.Value.Trim();
                if (productName == null)
                {
                    return false;
                }

                // Attribute returns null when the attribute is absent, so .Value throws and the
                // file is rejected; this attribute and the next are required.
                driveWindowFileHeaderElement.Attribute(Resources.Resources.DriveWindowProductVersionXmlAttributeName).Value.Trim();
                driveWindowFileHeaderElement.Attribute(Resources.Resources.DriveWindowStoreXmlElementName).Value.Trim();

                driveWindowFileHeaderElement.Attribute(Resources.Resources.DriveWindowAdcircXmlAttributeName);
                driveWindowFileHeaderElement.Attribute(Resources.Resources.DriveWindowAssemblyXmlAttributeName);
                driveWindowFileHeaderElement.Attribute(Resources.Resources.DriveWindowStoreXmlAttributeName);
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }
        #endregion
    }
}
