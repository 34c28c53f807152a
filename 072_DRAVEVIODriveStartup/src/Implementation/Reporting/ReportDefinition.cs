/*
 * Loads a report definition XML file after checking it against a schema string from the resources
 * library, and exposes its title page, footers, static content, custom steps, exclusion lists and
 * report templates as read-only properties. All parsing happens once in the constructor. Missing
 * optional elements become empty strings or empty collections. Elements picked by the
 * excludeStepIds names inside static content and custom steps are stamped with the master package
 * configuration id when they lack a non-blank one. GetCustomStepsCopy later returns deep copies of
 * one custom step's content with that attribute forced to a new id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.Reporting;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.ResourcesLib;

namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
    /// <summary>
    /// Defines report model.
    /// </summary>
    public class ReportDefinition
    {
        /// <summary>
        /// Element names passed to the Descendants extension to choose which nodes get the
        /// masterpkgconfigid attribute, both in the constructor and in GetCustomStepsCopy.
        /// </summary>
        private readonly IList<string> excludeStepIds;

        private readonly IDSLoggerManager logger;

        private readonly ISchemaUtils schemaUtils;

        public ReportDefinition(string fileName, string masterPkgConfigId, IDSLoggerManager loggerManager, ISchemaUtils schemaUtils)
        {
            logger = loggerManager;
            this.schemaUtils = schemaUtils;
            var schemaMsg = ResourcesLib.Properties.Resources.ReportDefinitionSchema;
            // Validation runs before the file is loaded. The parsing below relies on it, since
            // required attributes such as Path, Format and Text are read without null checks.
            this.schemaUtils.ValidateAgainstSchemaString(fileName, schemaMsg);
            // If the root element is not named Report, Element returns null and the first member
            // access below throws NullReferenceException.
            XElement xml = XDocument.Load(fileName).Element("Report");
            excludeStepIds = new List<string>
            {
                ReportElementNames.StepId,
                "EndDateTime",
                "StartDateTime",
                "AmbientConditionCheckDone"
            };

            // Each footer and title value falls back to an empty string when its element is
            // absent. An element that is present must carry the Text attribute, or reading Value
            // throws.
            if (xml.Element(ReportElementNames.TitlePage) != null)
            {
                TitlePageName = xml.Element(ReportElementNames.TitlePage).Attribute(ReportElementNames.Text).Value;
            }
            else
            {
                TitlePageName = "";
            }

            if (xml.Element(ReportElementNames.FirstPageFooter) == null)
            {
                FirstPageFooter = "";
            }
            else
            {
                FirstPageFooter = xml.Element(ReportElementNames.FirstPageFooter).Attribute(ReportElementNames.Text).Value;
            }

            if (xml.Element(ReportElementNames.LeftFooter) == null)
            {
                LeftFooter = "";
            }
            else
            {
                LeftFooter = xml.Element(ReportElementNames.LeftFooter).Attribute(ReportElementNames.Text).Value;
            }

            if(xml.Element(ReportElementNames.RightFooter) == null)
            {
                RightFooter = "";
            }
            else
            {
                RightFooter = xml.Element(ReportElementNames.RightFooter).Attribute(ReportElementNames.Text).Value;
            }

            // Always created, even when empty, so callers and the Count checks below never see
            // null.
            StaticContentBefore = new List<XElement>();
            if (xml.Element(ReportElementNames.StaticContentBefore) != null)
            {
                StaticContentBefore.AddRange(xml.Element(ReportElementNames.StaticContentBefore).Elements());
            }

            if (xml.Element(ReportElementNames.StaticContent) != null)
            {
                // StaticContent children are appended to the same list after any
                // StaticContentBefore children. With both present, the list holds the
                // StaticContentBefore items first and the StaticContent items next.
                StaticContentBefore.AddRange(xml.Element(ReportElementNames.StaticContent).Elements());
            }

            StaticContentAfter = new List<XElement>();
            if (xml.Element(ReportElementNames.StaticContentAfter) != null)
            {
                StaticContentAfter.AddRange(xml.Element(ReportElementNames.StaticContentAfter).Elements());
            }

            ExcludeSteps = new List<string>();
            ExcludeComponents = new List<string>();

            CustomSteps = new Dictionary<string, IEnumerable<XElement>>();
            if (xml.Element(ReportElementNames.CustomSteps) != null)
            {
                // CustomStep elements without an Id are skipped. Two steps with the same Id make
                // ToDictionary throw ArgumentException. Each value is the lazy Elements() query
                // over the loaded tree, so it yields the live nodes rather than copies.
                CustomSteps = (from step in xml.Element(ReportElementNames.CustomSteps).Elements(ReportElementNames.CustomStep)
                               where step.Attribute(ReportElementNames.Id) != null
                               select new KeyValuePair<string, IEnumerable<XElement>>(
                               step.Attribute(ReportElementNames.Id).Value, step.Elements())).ToDictionary(x => x.Key, x => x.Value);
            }

            // Only nodes whose masterpkgconfigid is missing or whitespace receive the
            // constructor's id; existing values are kept. With masterPkgConfigId "A", an attribute
            // of "" becomes "A" while "B" stays "B". The change is made in place on the nodes
            // these properties expose.
            if (StaticContentBefore.Count > 0)
            {
                StaticContentBefore.Descendants(excludeStepIds).Where(q => q.Attribute("masterpkgconfigid") == null || string.IsNullOrWhiteSpace(q.Attribute("masterpkgconfigid").Value)).SetAttribute("masterpkgconfigid", masterPkgConfigId);
            }

            if (StaticContentAfter.Count > 0)
            {
                StaticContentAfter.Descendants(excludeStepIds).Where(q => q.Attribute("masterpkgconfigid") == null || string.IsNullOrWhiteSpace(q.Attribute("masterpkgconfigid").Value)).SetAttribute("masterpkgconfigid", masterPkgConfigId);
            }

            // Because each value enumerates the live tree, the stamped attributes are what
            // GetCustomStepsCopy later copies from.
            CustomSteps.ForEach(c => c.Value.Descendants(excludeStepIds).Where(q => q.Attribute("masterpkgconfigid") == null || string.IsNullOrWhiteSpace(q.Attribute("masterpkgconfigid").Value)).SetAttribute("masterpkgconfigid", masterPkgConfigId));

            // DynamicContentExist becomes true whenever a CustomSteps element exists, even if it
            // has no CustomStep or DynamicContent children.
            DynamicContentExist = false;
            XElement customStepsElement = xml.Element(ReportElementNames.CustomSteps);
            if (customStepsElement != null)
            {
                DynamicContentExist = true;
                XElement dynamicContent = customStepsElement.Element(ReportElementNames.DynamicContent);
                if (dynamicContent != null)
                {
                    // The exclusion lists are filled only from a DynamicContent element nested in
                    // CustomSteps. Entries without an Id are dropped, and duplicates are kept as
                    // they appear.
                    ExcludeSteps = (from step in dynamicContent.Elements(ReportElementNames.ExcludeStep)
                                    where step.Attribute(ReportElementNames.Id) != null
                                    select step.Attribute(ReportElementNames.Id).Value).ToList();
                    ExcludeComponents = (from component in dynamicContent.Elements(ReportElementNames.ExcludeComponent)
                                         where component.Attribute(ReportElementNames.Id) != null
                                         select component.Attribute(ReportElementNames.Id).Value).ToList();
                }
            }

            ReportTemplates = new List<ReportTempate>();
            XElement reportTemplates = xml.Element(ReportElementNames.ReportTemplates);
            if (reportTemplates != null)
            {
                foreach (var template in reportTemplates.Elements())
                {
                    // Every child of ReportTemplates becomes one template whatever its element
                    // name.
                    ReportTempate reportTemplate = new ReportTempate();
                    reportTemplate.Path = template.Attribute(ReportElementNames.Path).Value;
                    // Enum.Parse is case-sensitive here and throws ArgumentException for an
                    // unknown format name. Unlike template file entries, that error is not caught,
                    // so it aborts the whole constructor.
                    reportTemplate.ReportFormat = (ReportFormat)Enum.Parse(typeof(ReportFormat), template.Attribute(ReportElementNames.Format).Value);
                    // DocumentTemplate is left at its default when the attribute is missing or
                    // blank.
                    if (template.Attribute(ReportElementNames.DocumentTemplate) != null && !string.IsNullOrWhiteSpace(template.Attribute(ReportElementNames.DocumentTemplate).Value))
                    {
                        reportTemplate.DocumentTemplate = template.Attribute(ReportElementNames.DocumentTemplate).Value;
                    }

                    reportTemplate.ReportTemplateFiles = new List<ReportTemplateFile>();
                    // A template without a TemplateFiles child leaves templateFile null, and the
                    // loop then throws.
                    var templateFile = template.Element(ReportElementNames.TemplateFiles);
                    foreach (var fileElement in templateFile.Elements())
                    {
                        var reportTemplateFile = new ReportTemplateFile();
                        // Each file entry is parsed on its own. A missing attribute or an unknown
                        // type name is logged as a warning and that entry is skipped, while the
                        // template keeps its other files. Add comes last, so a half-filled entry
                        // is never stored.
                        try
                        {
                            reportTemplateFile.Path = fileElement.Attribute(ReportElementNames.Path).Value;
                            reportTemplateFile.Type = (ReportTemplateFileType)Enum.Parse(typeof(ReportTemplateFileType), fileElement.Attribute(ReportElementNames.Type).Value);
                            reportTemplate.ReportTemplateFiles.Add(reportTemplateFile);
                        }
                        catch (Exception ex)
                        {
                            logger.LogWarning("There was issue while parsing template file element. Exception type '{0}' with message '{1}'", ex.GetType().ToString(), ex.Message);
                        }
                    }

                    ReportTemplates.Add(reportTemplate);
                }
            }
        }

        /// <summary>
        /// Gets Custom steps collection.
        /// </summary>
        /// <value>
        /// Custom steps collection.
        /// </value>
        public Dictionary<string, IEnumerable<XElement>> CustomSteps { get; private set; }

        /// <summary>
        /// Gets a value indicating whether dynamic content exist.
        /// </summary>
        /// <value>
        /// <c>true</c> if dynamic content exist; otherwise, <c>false</c>.
        /// </value>
        public bool DynamicContentExist { get; private set; }

        /// <summary>
        /// Gets exclude components.
        /// </summary>
        /// <value>
        /// exclude components.
        /// </value>
        public List<string> ExcludeComponents { get; private set; }

        /// <summary>
        /// Gets step to exclude.
        /// </summary>
        /// <value>
        /// Step to exclude.
        /// </value>
        public List<string> ExcludeSteps { get; private set; }

        /// <summary>
        /// Gets first page footer which representing static text for first page footer.
        /// </summary>
        /// <value>
        /// First page footer.
        /// </value>
        public string FirstPageFooter { get; private set; }

        /// <summary>
        /// Gets left footer which representing dynamic text for left footer.
        /// </summary>
        /// <value>
        /// Left footer.
        /// </value>
        public string LeftFooter { get; private set; }

        /// <summary>
        /// Gets report templates.
        /// </summary>
        /// <value>
        /// The report templates.
        /// </value>
        [XmlArray("ReportTemplates")]
        [XmlArrayItem("ReportTemplate")]
        public List<ReportTempate> ReportTemplates { get; private set; }

        /// <summary>
        /// Gets right footer which representing dynamic text for right footer.
        /// </summary>
        /// <value>
        /// Right footer.
        /// </value>
        public string RightFooter { get; private set; }

        /// <summary>
        /// Gets the static content after, which usually presents after dynamic content in a document.
        /// </summary>
        /// <value>
        /// The static content after.
        /// </value>
        public List<XElement> StaticContentAfter { get; private set; }

        /// <summary>
        /// Gets the static content before, which usually presents before dynamic content in a document.
        /// </summary>
        /// <value>
        /// The static content before.
        /// </value>
        public List<XElement> StaticContentBefore { get; private set; }

        /// <summary>
        /// Gets file name for title page.
        /// </summary>
        /// <value>
        /// Name of the title page file.
        /// </value>
        public string TitlePageName { get; private set; }

        /// <summary>
        /// Retrieves copies of custom steps content with changed master package configuration identifiers.
        /// </summary>
        /// <param name="stepId">The step identifier.</param>
        /// <param name="newConfigId">The new configuration identifier.</param>
        /// <returns>Collection of copies of steps which were in custom step specified by <paramref name="stepId"/>.</returns>
        public IEnumerable<XElement> GetCustomStepsCopy(string stepId, string newConfigId)
        {
            // An unknown stepId yields an empty sequence instead of an exception. A null stepId
            // would still make ContainsKey throw ArgumentNullException.
            if (CustomSteps == null)
            {
                return Enumerable.Empty<XElement>();
            }

            if (!CustomSteps.ContainsKey(stepId))
            {
                return Enumerable.Empty<XElement>();
            }

            // The XElement copy constructor deep-copies each top-level element. Later attribute
            // changes therefore touch only the returned copies, and repeated calls with different
            // ids all start from the stored content.
            var customSteps = CustomSteps[stepId].Select(x => new XElement(x)).ToList();
            // Unlike the constructor, this overwrites any value that differs from newConfigId,
            // including ones already set, and adds the attribute where it is missing. With
            // newConfigId "C", both "B" and a missing attribute become "C". If newConfigId is
            // null, SetAttributeValue removes the attribute wherever one exists.
            customSteps.ForEach(c => c.Descendants(excludeStepIds).Where(q => q.Attribute("masterpkgconfigid")?.Value != newConfigId).ForEach(x => x.SetAttributeValue("masterpkgconfigid", newConfigId)));
            return customSteps;
        }
    }
}
