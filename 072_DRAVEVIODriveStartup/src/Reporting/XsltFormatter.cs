namespace DRAVEVIO.DriveStartup.Reporting
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Xsl;
    using DRAVEVIO.DriveStartup.Implementation.Reporting;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Services.Api;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine;

    /// <summary>
    /// Common part for report formatters using XSLT for conversion from XML to output format. 
    /// </summary>
    internal abstract class XsltFormatter : IReportFormatter
    {
        protected readonly IApplicationLanguageService m_applicationLanguageService;
        protected readonly IConfigpkgLanguageService m_configpkgLanguageService;
        protected readonly IFileUtils m_fileUtils;
        protected readonly IDSLoggerManager m_loggerManager;
        protected readonly ReportDefinition m_reportDefinition;
        protected readonly string m_reportsDir;
        protected readonly string m_tempDir;
        
        /// <summary>
        /// Message logger.
        /// </summary>
        private readonly IWizardMessageLogger messageLogger;

        /// <summary>
        /// Initializes a new instance of the <see cref="XsltFormatter"/> class.
        /// </summary>
        protected XsltFormatter(IWizardMessageLogger messageLogger, IConfigpkgLanguageService configpkgLanguageService, IApplicationLanguageService applicationLanguageService, ReportDefinition reportDefinition, IFileUtils fileUtils, IDSLoggerManager loggerManager)
        {
            this.m_reportDefinition = reportDefinition;
            this.m_fileUtils = fileUtils;
            this.m_applicationLanguageService = applicationLanguageService;
            this.m_configpkgLanguageService = configpkgLanguageService;
            this.messageLogger = messageLogger;
            this.m_loggerManager = loggerManager;
            // The temp and reports paths are read once at construction, so later changes to them
            // are not seen by this instance.
            this.m_tempDir = fileUtils.GetTempPath();
            this.m_reportsDir = fileUtils.GetReportsPath();
        }

        /// <summary>
        /// Formats the report to a destination specified in report definition.
        /// </summary>
        public abstract void Format(FormatterInputData data);

        /// <summary>
        /// Releases resources used by the formatter.
        /// </summary>
        public virtual void Dispose()
        {
            // Only suppresses finalization; subclasses that hold resources override this method.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Picks the report culture from the working configuration package language, matched
        /// against the languages the application offers. A match by LCID or by two-letter ISO code
        /// is accepted, so "de-AT" resolves to an available "de-DE". With no match, or on any
        /// exception, the default culture is returned, so callers always get a culture.
        /// </summary>
        protected CultureInfo GetCultureInfo()
        {
            try
            {
                var available_app_cults = m_applicationLanguageService.ListAvailableApplicationLanguages();
                var cp_lang = m_configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage();
                // Throws for an unknown or malformed LanguageId; the catch below turns that into
                // the default culture.
                var ci = new CultureInfo(cp_lang.LanguageId);
                // The first match wins, so when several application languages share the two-letter
                // code, list order decides which one is used.
                var found_app_lang = available_app_cults.FirstOrDefault(l => l.CultureInfo.LCID == ci.LCID || l.CultureInfo.TwoLetterISOLanguageName == ci.TwoLetterISOLanguageName);

                return found_app_lang != null
                    ? found_app_lang.CultureInfo
                    : LanguageHelper.GetDefaultCultureInfo();
            }
            catch (Exception)
            {
                return LanguageHelper.GetDefaultCultureInfo();
            }
        }

        /// <summary>
        /// Reports the message.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void ReportMessage(string message)
        {
            // The step title is put in front of the message so the warning shows which step raised
            // it. The same text goes to the wizard and to the log.
            this.messageLogger.AddWarning(Resources.Step_Report_Generate_Title + message, null);
            m_loggerManager.LogWarning(Resources.Step_Report_Generate_Title + message);
        }
        
        /// <summary>
        /// Encapsulates the transformation of an XML data file through a specified XSLT stylesheet to a resulting output file.
        /// </summary>
        /// <param name="xmlFilePath">The XML source file to apply the stylesheet.</param>
        /// <param name="xsltFilePath">The XSLT style sheet.</param>
        /// <param name="outputFilePath">The document to be created by the transformation.</param>
        /// <param name="transformParams">Additional transformation parameters.</param>
        protected void TransformXstl(string xmlFilePath, string xsltFilePath, string outputFilePath, IDictionary<string, string> transformParams)
        {
            m_loggerManager.LogInformation("XSLT style sheet transformation triggered.");
            // OnXsltMessage is passed as the handler, so xsl:message output from the stylesheet
            // reaches the user as warnings.
            XsltUtils.TransformXSLT(xmlFilePath, xsltFilePath, outputFilePath, OnXsltMessage, transformParams);
        }

        private void OnXsltMessage(object sender, XsltMessageEncounteredEventArgs e)
        {
            this.ReportMessage(e.Message);
        }
    }
}
