/*
 * Builds Word reports with the Open XML SDK: it adds hyperlink relationships for attachments and
 * links, embeds bitmap plot images, and fills footer placeholders with translated text or
 * overrides from the report definition. Format only calls InitPaths, which copies the paths and
 * hyperlinks from FormatterInputData into fields. The other protected helpers read those fields,
 * so InitPaths must run before them. GetFooter and GetTransformParams pick the same three footer
 * strings by the same rules. Dispose, which the finalizer also calls, deletes the two temp files
 * named in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using Core.Lib.Utils;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Drawing = DocumentFormat.OpenXml.Drawing;

namespace DRAVEVIO.DriveStartup.Reporting
{
    /// <summary>
    /// Base class to generate .doc files with data stored at .xml files.
    /// </summary>
    internal class BaseWordFormatter : XsltFormatter
    {
        /// <summary>
        /// Every character that may not stand in a file name or a relationship id.
        /// </summary>
        protected const string REPLACE_PATTERN_FILE_SPECIAL_CHARS = @"[^a-zA-Z0-9_]";
        /// <summary>
        /// Each character matched by the pattern above is replaced by this single character, so the
        /// result keeps the input's length.
        /// </summary>
        protected const string REPLACE_WITH_UNDERSCORE_CHAR = "_";

        /// <summary>
        /// The two temp paths are built from m_tempDir, which the base class sets up. Only their
        /// names are fixed here; nothing in this class writes to them.
        /// </summary>
        public BaseWordFormatter(IWizardMessageLogger messageLogger, IConfigpkgLanguageService configpkgLanguageService, IApplicationLanguageService applicationLanguageService, Implementation.Reporting.ReportDefinition reportDefinition, IFileUtils fileUtils, IUIService uiService, IDSLoggerManager loggerManager)
            : base(messageLogger, configpkgLanguageService, applicationLanguageService, reportDefinition, fileUtils, loggerManager)
        {
            m_uiService = uiService;
            m_openXmlTempFilePath = fileUtils.FileSystem.Path.Combine(m_tempDir, "ReportOpenXml.xml");
            m_reportTempFilePath = fileUtils.FileSystem.Path.Combine(m_tempDir, "ReportTemp.docx");
        }

        protected readonly string m_openXmlTempFilePath;
        protected readonly string m_reportTempFilePath;
        protected string m_dataLoggersDir;
        /// <summary>
        /// Null until InitPaths runs, so AddHyperLinks depends on Format or InitPaths having been
        /// called first.
        /// </summary>
        protected List<string> m_hyperlinks;
        protected string m_outputDirectory;
        protected string m_plotDir;
        protected string m_projFilePath;
        protected string m_reportFilePath;
        protected IUIService m_uiService;
        protected string m_xmlFilePath;

        /// <summary>
        /// Runs Dispose from the finalizer, so the temp files are also removed when the caller
        /// never disposes the formatter.
        /// </summary>
        ~BaseWordFormatter()
        {
            Dispose();
        }

        public override void Format(FormatterInputData data)
        {
            //Set objects
            InitPaths(data);
        }

        /// <summary>
        /// Example: "C:\plots\a-1.bmp" becomes "C__plots_a_1_bmp". LoadPlotImages uses this name
        /// both as the relationship id and as the picture name it looks for in the document.
        /// </summary>
        public string RemoveSpecialChars(string input)
        {
            return Regex.Replace(input, REPLACE_PATTERN_FILE_SPECIAL_CHARS, REPLACE_WITH_UNDERSCORE_CHAR);
        }

        /// <summary>
        /// Adds relationships for attachments
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="document"></param>
        protected void AddAttachmentRelationships(MainDocumentPart mainDocumentPart,
            WordprocessingDocument document)
        {
            // Read the project file
            List<string> count = new List<string>();
            // Reads every Attachment element at any depth of the project file named by InitPaths.
            XDocument projFile = XDocument.Load(m_projFilePath);
            foreach (var attachmentNode in projFile.Descendants("Attachment"))
            {
                // The Description attribute is required; when an Attachment element has none,
                // .Value is read from null and throws.
                string desc = attachmentNode.Attribute("Description").Value;
                XAttribute attPathAttribute = attachmentNode.Attribute("FilePath");
                // When FilePath is missing, the id becomes "_" and the link target becomes
                // "data/".
                string attPath = attPathAttribute != null ? attPathAttribute.Value : "";
                // Only attachments whose description contains "FlowchartData.xml" get a
                // relationship; all others are skipped.
                if (!desc.Contains("FlowchartData.xml"))
                {
                    continue;
                }

                // The leading underscore keeps an id from starting with a digit, which an XML ID
                // may not do.
                string id = $"_{GenerateIdOnPath(attPath)}";
                m_loggerManager.LogInformation($"Attachment {attPath} gets the id {id}");
                // Different paths can collapse to the same id; for example, "a-b.xml" and
                // "a.b.xml" both give "_a_b_xml". Only the first of them gets a relationship, and
                // later ones are logged and skipped.
                if (!count.Contains(id))
                {
                    attPath = $"data/{attPath}";
                    // The target is an external relative link into a "data" folder. The file
                    // itself is not embedded.
                    mainDocumentPart.AddHyperlinkRelationship(new Uri(attPath, UriKind.Relative), true, id);
                    count.Add(id);
                }
                else
                {
                    m_loggerManager.DebugLog($"Ignoring {id} as it already exists");
                }
            }

            document.MainDocumentPart.Document.Save();
        }

        /// <summary>
        /// Adds the hyper links.
        /// </summary>
        /// <param name="mainDocumentPart">The main document part.</param>
        /// <param name="document">The document.</param>
        protected void AddHyperLinks(MainDocumentPart mainDocumentPart, WordprocessingDocument document)
        {
            // Tracks the ids already added during this call, so two links that sanitize to the
            // same id produce only one relationship.
            List<string> count = new List<string>();
            foreach (var l in m_hyperlinks)
            {
                // Every link starts as this URI. It is replaced only when the link is a file link
                // with a relative path.
                var uri = new Uri(l, UriKind.RelativeOrAbsolute);
                string id = $"_{GenerateIdOnPath(l)}";

                if (StringUtils.IsFileLink(l))
                {
                    string filePath = StringUtils.ParseFileLink(l);
                    if (!m_fileUtils.FileSystem.Path.IsPathRooted(filePath))
                    {
                        // A relative file link is resolved against the folder of the output
                        // report. Example: with output "D:\out\r.docx" and link path
                        // "plots\p.png", the target is "D:\out\plots\p.png".
                        filePath = m_fileUtils.FileSystem.Path.Combine(m_outputDirectory, filePath);
                        uri = new Uri(filePath, UriKind.RelativeOrAbsolute);
                    }
                }

                if (!count.Contains(id))
                {
                    // The id is computed from the raw link text, not from the resolved path, so
                    // the document's hyperlinks must use that same sanitized form.
                    mainDocumentPart.AddHyperlinkRelationship(uri, true, id);
                    count.Add(id);
                }
                else
                {
                    m_loggerManager.DebugLog($"Ignoring {id} as it already exists");
                }
            }

            document.MainDocumentPart.Document.Save();
        }

        protected void AddImage(MainDocumentPart mainDocumentPart, string filePath,
            string relId,
            ImagePartType imagePartType)
        {
            ImagePart part;
            // The image part is registered under the given relId, so a drawing in the document
            // body must refer to that same id.
            part = mainDocumentPart.AddImagePart(imagePartType, relId);
            // Opened read-only with FileShare.Read so other readers can still open the file. The
            // stream is disposed once FeedData has copied its bytes.
            using (Stream stream = new FileStream(
                filePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
            {
                part.FeedData(stream);
            }
        }

        protected void AddImage(FooterPart footerPart, string filePath,
            string relId,
            ImagePartType imagePartType)
        {
            ImagePart part;
            // Same as the main-part overload, but the image belongs to a footer part, so only that
            // footer's drawings can refer to relId.
            part = footerPart.AddImagePart(imagePartType, relId);
            using (Stream stream = new FileStream(
                filePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
            {
                part.FeedData(stream);
            }
        }

        protected string GenerateIdOnPath(string path)
        {
            // Uses the same pattern as RemoveSpecialChars, so the same path always yields the same
            // id, without the leading underscore the callers add.
            return Regex.Replace(path, REPLACE_PATTERN_FILE_SPECIAL_CHARS, REPLACE_WITH_UNDERSCORE_CHAR);
        }

        protected string GetFooter(string filePath)
        {
            // Each of the three strings starts as a translated default and is replaced only by a
            // non-empty value from the report definition.
            var cultureInfo = GetCultureInfo();
            string dataLoggerBinary = Translator.Translate(LanguageKey.FORMATTERS_DATA_LOGGER_BINARY, cultureInfo);
            string signature = Translator.Translate(LanguageKey.FORMATTERS_SIGNATURE, cultureInfo);
            string comment = Translator.Translate(LanguageKey.FORMATTERS_COMMENT, cultureInfo);

            if (m_reportDefinition != null)
            {
                if (!string.IsNullOrEmpty(m_reportDefinition.FirstPageFooter))
                {
                    dataLoggerBinary = m_reportDefinition.FirstPageFooter;
                }

                if (!string.IsNullOrEmpty(m_reportDefinition.LeftFooter))
                {
                    signature = m_reportDefinition.LeftFooter;
                }

                if (!string.IsNullOrEmpty(m_reportDefinition.RightFooter))
                {
                    comment = m_reportDefinition.RightFooter;
                }
            }

            // XElement.ToString serializes the root element without the XML declaration, so
            // placeholders are replaced in plain markup text.
            var fs = XDocument.Load(filePath).Root.ToString();

            if (!string.IsNullOrEmpty(dataLoggerBinary))
            {
                // Values are XML-escaped before substitution; for example, "A & B" becomes "A
                // &amp; B". An empty value leaves its placeholder unchanged in the footer.
                fs = fs.Replace(LanguageKeys.DATA_LOGGER_BINARIES, System.Security.SecurityElement.Escape(dataLoggerBinary));
            }

            if (!string.IsNullOrEmpty(signature))
            {
                fs = fs.Replace(LanguageKeys.SIGNATURE_FOOTER, System.Security.SecurityElement.Escape(signature));
            }

            if (!string.IsNullOrEmpty(comment))
            {
                fs = fs.Replace(LanguageKeys.COMMENT, System.Security.SecurityElement.Escape(comment));
            }

            return fs;
        }

        /// <summary>
        /// Gets the transformation params from XslTransformationData
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, string> GetTransformParams()
        {
            // Picks the three footer strings by the same rules as GetFooter, but these values are
            // passed on unescaped.
            var cultureInfo = GetCultureInfo();
            string dataLoggerBinary = Translator.Translate(LanguageKey.FORMATTERS_DATA_LOGGER_BINARY, cultureInfo);
            string signature = Translator.Translate(LanguageKey.FORMATTERS_SIGNATURE, cultureInfo);
            string comment = Translator.Translate(LanguageKey.FORMATTERS_COMMENT, cultureInfo);
            if (m_reportDefinition != null)
            {
                if (!string.IsNullOrEmpty(m_reportDefinition.FirstPageFooter))
                {
                    dataLoggerBinary = m_reportDefinition.FirstPageFooter;
                }

                if (!string.IsNullOrEmpty(m_reportDefinition.LeftFooter))
                {
                    signature = m_reportDefinition.LeftFooter;
                }

                if (!string.IsNullOrEmpty(m_reportDefinition.RightFooter))
                {
                    comment = m_reportDefinition.RightFooter;
                }
            }

            // Keys are placeholder names and values are translated texts or directories. The
            // directory values are null if InitPaths has not run.
            var transformParam = new Dictionary<string, string>
            {
                {LanguageKey.PARAMETER_PLOT_DIR, m_plotDir},
                {LanguageKey.PARAMETER_DATA_LOGGERS_DIR, m_dataLoggersDir},
                {LanguageKeys.DATA_LOGGER_BINARIES, dataLoggerBinary},
                {
                    LanguageKeys.NO_CUSTOM_DATA,
                    Translator.Translate(LanguageKey.FORMATTERS_NO_CUSTOM_DATA_FOR_CONVERTER, cultureInfo)
                },
                {LanguageKeys.SIGNATURE_FOOTER, signature},
                {LanguageKeys.COMMENT, comment},
                {
                    LanguageKeys.COMMENT_SECTION_TITLE,
                    Translator.Translate(LanguageKey.REPORT_SECTION_COMMENT,
                        cultureInfo)
                },
                {
                    LanguageKeys.SIGNATURE_INFORMATION_TITLE,
                    Translator.Translate(LanguageKey.FORMATTERS_SIGNATURE_INFORMATION, cultureInfo)
                },
                {
                    LanguageKeys.SIGNATURE_INFORMATION_TEXT,
                    Translator.Translate(LanguageKey.REPORT_SECTION_SIGNATURE_INFORMATION, cultureInfo)
                },
                {
                    LanguageKeys.DEVICE_INFORMATION_TITLE,
                    Translator.Translate(LanguageKey.FORMATTERS_DEVICE_INFORMATION,
                        cultureInfo)
                },
                {
                    LanguageKeys.DEVICE_INFORMATION_TEXT,
                    Translator.Translate(LanguageKey.REPORT_SECTION_DEVICE_INFORMATION,
                        cultureInfo)
                },
                {LanguageKeys.FW_VERSION, Translator.Translate(LanguageKey.FORMATTERS_FW_VERION, cultureInfo)},
                {
                    LanguageKeys.FW_VERSION_TOOLTIP,
                    Translator.Translate(LanguageKey.FORMATTERS_FW_VERSION_TOOLTIP, cultureInfo)
                },
                {
                    LanguageKeys.FW_VERSION_REPORT_TEXT,
                    Translator.Translate(LanguageKey.FORMATTERS_FW_VERSION_REPORT_TEXT, cultureInfo)
                },
                {LanguageKeys.FW_BUILD, Translator.Translate(LanguageKey.FORMATTERS_FW_BUILD, cultureInfo)},
                {
                    LanguageKeys.FW_BUILD_TOOLTIP,
                    Translator.Translate(LanguageKey.FORMATTERS_FW_BUILD_TOOLTIP, cultureInfo)
                }
            };
            return transformParam;
        }

        protected virtual void InitPaths(FormatterInputData data)
        {
            m_loggerManager.LogInformation("No project folder was set for this report");

            m_projFilePath = data.ProjFilePath;
            m_dataLoggersDir = data.DataLoggersDirectory;
            m_xmlFilePath = data.XmlTemplateFile;
            // The folder of the output file becomes the base for relative file links in
            // AddHyperLinks.
            m_outputDirectory = m_fileUtils.FileSystem.Path.GetDirectoryName(data.OutputFile);
            // Copies the list, so later changes to data.Hyperlinks do not affect this formatter; a
            // null list makes the List constructor throw.
            m_hyperlinks = new List<string>(data.Hyperlinks);
            m_plotDir = data.PlotDirectory;
            m_reportFilePath = data.OutputFile;
        }

        /// <summary>
        /// Loads the plot images.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="mainDocumentPart">The main document part.</param>
        protected void LoadPlotImages(string directory, MainDocumentPart mainDocumentPart)
        {
            // A missing or null directory adds no images and raises no error.
            if (!Directory.Exists(directory))
            {
                return;
            }

            // Searches all subdirectories, so an image in a nested folder is found too, under its
            // full path.
            string[] fileEntries = Directory.GetFiles(directory, ConversionConstants.DEFAULT_SEARCHPATTERN,
                SearchOption.AllDirectories);
            int imageCount = 0;
            while (imageCount < fileEntries.Length)
            {
                string name = fileEntries[imageCount];
                string relId = RemoveSpecialChars(name);
                // A file is embedded only when some picture in the document is named with its
                // sanitized full path. Other files in the directory are ignored.
                if (mainDocumentPart.Document.Descendants<Drawing.Pictures.NonVisualDrawingProperties>().Any(p =>
                    (string)p.Name == relId))
                {
                    // Every match is added as a bitmap, whatever the file's actual format.
                    AddImage(mainDocumentPart, name, relId, ImagePartType.Bmp);
                }

                imageCount++;
            }
        }

        /// <summary>
        /// Loads the plot images.
        /// </summary>
        /// <param name="mainDocumentPart">The main document part.</param>
        protected void LoadPlotImages(MainDocumentPart mainDocumentPart)
        {
            // Plots are loaded before data-logger images. Because ids come from full paths, files
            // from the two directories do not share ids unless their paths sanitize alike.
            LoadPlotImages(m_plotDir, mainDocumentPart);
            LoadPlotImages(m_dataLoggersDir, mainDocumentPart);
        }

        public override void Dispose()
        {
            // The base class is disposed first; the deletions run only if that call completes
            // without throwing.
            base.Dispose();
            m_fileUtils.TryDeleteFile(m_openXmlTempFilePath);
            m_fileUtils.TryDeleteFile(m_reportTempFilePath);
        }
    }
}
