/*
 * Builds a Word report in three stages: the base class's Format runs first, then an XSLT transform
 * turns the XML at m_xmlFilePath into WordprocessingML, and that output is loaded into a new
 * document at a temporary path. Hyperlinks, attachments, plot images, pictures, styles, numbering
 * and two footers are then added as package parts. The finished file is moved to m_reportFilePath.
 * An AbortReportGenerationException thrown anywhere in this chain is logged as a warning and
 * swallowed; every other exception reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.Reporting;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
    /// <summary>
    /// WordFormatter class through which the Word report is generated
    /// </summary>
    internal class WordFormatter : BaseWordFormatter
    {
        /// <summary>
        /// Both picture files are read from m_tempDir. The logo is added once to the main part and
        /// again to the logo footer, because an image relationship belongs to the part that refers
        /// to it.
        /// </summary>
        private readonly string LOGO_NAME = "logo.png";
        private readonly string IMAGE_NAME = "image.bmp";
        // Footers
        private readonly string FOOTER_REL_ID = "rIdfooter1"; //r Id for referring the footer1.xml in mainoDocumentPart.xml file
        private readonly string FOOTER_FIRST_REL_ID = "rIdfooter2"; //r Id for referring the footer2.xml in mainoDocumentPart.xml file
        private readonly string FOOTER_FILE = "footer1.xml";
        private readonly string FOOTER_FIRST_FILE = "footer2.xml";
        /// <summary>
        /// These values are passed straight to XDocument.Load, so they act as relative file paths
        /// resolved against the current working directory.
        /// </summary>
        private readonly string STYLE_OVERRIDES = "styles";
        private readonly string NUMBERING_OVERRIDES = "numbering";
        /// <summary>
        /// Only a default, since the constructor always replaces it with its transformationFile
        /// argument.
        /// </summary>
        private readonly string TRANSFORM_FILE = "transform.xslt";

        public WordFormatter(IWizardMessageLogger messageLogger, IConfigpkgLanguageService configpkgLanguageService, IApplicationLanguageService applicationLanguageService, ReportDefinition reportDefinition, IFileUtils fileUtils, string transformationFile, IUIService uiService, IDSLoggerManager loggerManager)
            : base(messageLogger, configpkgLanguageService, applicationLanguageService, reportDefinition, fileUtils, uiService, loggerManager)
        {
            // A readonly field may still be assigned in the constructor, so this overrides the
            // initializer value.
            TRANSFORM_FILE = transformationFile;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Format(FormatterInputData data)
        {
            try
            {
                // GenerateReport reads only inherited path fields, so the base step has to run
                // before it.
                base.Format(data);
                GenerateReport();
            }
            catch (AbortReportGenerationException)
            {
                m_loggerManager.LogWarning("Report Generation aborted");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GenerateReport()
        {
            Dictionary<string, string> transformParams = null;

            // 1. process xstl to apply styles to the newly generated xml
            transformParams = GetTransformParams();
            // The transform writes its output to m_openXmlTempFilePath, and step 2 reads it back
            // from there.
            TransformXstl(m_xmlFilePath, TRANSFORM_FILE, m_openXmlTempFilePath, transformParams);

            // 2. load generated xml into word file
            using (WordprocessingDocument wordDoc = WordprocessingDocument.Create(m_reportTempFilePath, WordprocessingDocumentType.Document))
            {
                MainDocumentPart mainPart = wordDoc.AddMainDocumentPart();

                XDocument styleDoc = XDocument.Load(m_openXmlTempFilePath);
                // The Document constructor parses the root's outer XML, so the transform output
                // must have a w:document root element.
                mainPart.Document = new Document(styleDoc.Root.ToString());

                AddHyperLinks(mainPart, wordDoc);

                AddAttachmentRelationships(mainPart, wordDoc);

                // 2.1 insert Plot images to document
                LoadPlotImages(mainPart);

                // 2.2 add images to document
                AddImage(mainPart, Path.Combine(m_tempDir, LOGO_NAME), LOGO_NAME, ImagePartType.Gif);
                AddImage(mainPart, Path.Combine(m_tempDir, IMAGE_NAME), IMAGE_NAME, ImagePartType.Bmp);

                // 2.3 apply style changes to document
                StyleDefinitionsPart styleDefinitionsPart = mainPart.AddNewPart<StyleDefinitionsPart>();
                // The whole styles part is built from the override file rather than merged with
                // existing styles.
                styleDefinitionsPart.Styles = new Styles(XDocument.Load(STYLE_OVERRIDES).Root.ToString());
                styleDefinitionsPart.Styles.Save();

                // 2.4 apply numbering changes to document
                NumberingDefinitionsPart numberingDefinitionsPart = mainPart.AddNewPart<NumberingDefinitionsPart>();
                numberingDefinitionsPart.Numbering = new Numbering(XDocument.Load(NUMBERING_OVERRIDES).Root.ToString());
                numberingDefinitionsPart.Numbering.Save();

                // 2.5 add first page footer to document
                FooterPart footerPartFirst = mainPart.AddNewPart<FooterPart>(FOOTER_FIRST_REL_ID);
                // GetFooter supplies the footer's outer XML, built from the named footer file.
                footerPartFirst.Footer = new Footer(GetFooter(FOOTER_FIRST_FILE));
                footerPartFirst.Footer.Save();

                // 2.6 add footer with logo to document
                FooterPart footerPart = mainPart.AddNewPart<FooterPart>(FOOTER_REL_ID);
                // The image is added to the footer part itself, so relationship ids inside the
                // footer markup resolve within that part.
                AddImage(footerPart, Path.Combine(m_tempDir, LOGO_NAME), LOGO_NAME, ImagePartType.Gif);
                footerPart.Footer = new Footer(GetFooter(FOOTER_FILE));
                footerPart.Footer.Save();
            }

            // 3. move the report file to the location specified by the user
            File.Move(m_reportTempFilePath, m_reportFilePath);
        }
    }
}

namespace DRAVEVIO.DriveStartup.Reporting
{
    /// <summary>
    /// Occurs when the report generation is aborted
    /// </summary>
    internal class AbortReportGenerationException : Exception
    {
        /// <summary>
        /// Thrown to stop generation early. Format catches it and logs a warning instead of
        /// failing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AbortReportGenerationException()
        {
        }
    }
}
